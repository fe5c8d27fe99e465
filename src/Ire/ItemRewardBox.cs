/*
 * Shows one reward item in a scrollable list with a grade-colored background, an icon, an optional
 * amount and a bonus marker.
 */
using UnityEngine;

namespace Ire
{
	public class ItemRewardBox : MonoBehaviour {
		public HUDEventControlButton m_button;
		public UIDragScrollView m_dragScroll;
		public UISprite m_sprBack;
		public UISprite m_sprItem;
		public UILabel m_labelAmount;
		public UILabel m_labelBonus;

		public void Init(UIScrollView scroll, int itemIndex, int amount = 0, bool bBonus = false)
		{
			// The scroll view is set before the item lookup, so dragging still works when an
			// unknown index makes Init return early and leave the rest unchanged.
			m_dragScroll.scrollView = scroll;
			SDataItem data = SystemDataMgr.Instance.ItemMgr.Find( itemIndex );
			if( data == null )
				return;

			Color color	= Util.GetItemGradeColor( data.Grade );
			m_sprBack.color = color;
			m_sprItem.spriteName = data.IconName;

			m_labelAmount.gameObject.SetActive( false );

			// Stackable items show any non-zero amount, other items only amounts above 1, so a
			// single weapon shows no number but three show 3.
			if( amount != 0 )
			{
				if( data.Category == ItemCategory.Expendable ||
					data.Category == ItemCategory.Currency )
				{
					m_labelAmount.gameObject.SetActive( true );
					m_labelAmount.text = amount.ToString();
				}
				else if( amount > 1 )
				{
					m_labelAmount.gameObject.SetActive( true );
					m_labelAmount.text = amount.ToString();
				}
			}

			m_labelBonus.gameObject.SetActive( bBonus );
		}
	}
}
