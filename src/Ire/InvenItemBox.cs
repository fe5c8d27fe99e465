/*
 * Displays one inventory slot: grade-colored background, icon, localized name, grade text, step
 * level and an amount label. Expendables and currency show a count and hide the level label, while
 * other items hide the count and show the level. Init reads an inventory entry, and the
 * InitCounting overloads take an item and a count directly. Both paths end in SetInfo, which also
 * clears the equipped, marking and unselect overlays, so Equip, SetMarking and Select only take
 * effect when called afterwards.
 */
using UnityEngine;

namespace Ire
{
	public class InvenItemBox : MonoBehaviour {
		public UISprite m_sprItemBack;
		public UISprite m_sprItem;
		public UILabel m_labelName;
		public UILabel m_labelGrade;
		public UILabel m_labelLevel;
		public UISprite m_sprEquipped;
		public UILabel m_labelAmount;
		public UISprite m_sprMarking;
		public UIDragScrollView m_dragScroll;
		public HUDEventControlButton m_button;
		public UISprite m_sprUnselect;

		[HideInInspector]
		public SDataItem m_dataItem;
		[HideInInspector]
		public InventoryData m_dataInven;
		/// <summary>
		/// Quantity this slot represents: the stored count for stackable categories, 1 for others.
		/// </summary>
		[HideInInspector]
		public int m_itemCount;

		public void Init(InventoryData data)
		{
			m_dataInven	= data;
			m_dataItem	= SystemDataMgr.Instance.ItemMgr.Find( data.item_index );

			if( m_dataItem.Category == ItemCategory.Expendable ||
				m_dataItem.Category == ItemCategory.Currency )
			{
				m_labelAmount.gameObject.SetActive( true );
				m_labelAmount.text = data.item_count.ToString();
				m_itemCount = data.item_count;
			}
			else
			{
				m_labelAmount.gameObject.SetActive( false );
				m_itemCount = 1;
			}

			SetInfo( m_dataItem );
		}

		public void SetMarking( bool flag )
		{
			m_sprMarking.gameObject.SetActive( flag );
		}

		public void InitCounting(InventoryData data, SDataItem item, int count)
		{
			m_dataInven	= data;
			m_itemCount	= count;
			// The overloads taking an int keep m_itemCount and the displayed count text in step;
			// the string overload below sets only the text.
			InitCounting( item, m_itemCount.ToString() );
		}

		public void InitCounting(SDataItem item, int count)
		{
			m_itemCount	= count;
			InitCounting( item, m_itemCount.ToString() );
		}

		public void InitCounting(SDataItem item, string counting)
		{
			m_dataItem = item;

			if( item.Category == ItemCategory.Expendable ||
				item.Category == ItemCategory.Currency )
			{
				m_labelAmount.gameObject.SetActive( true );
				m_labelAmount.text = counting;
			}
			else
			{
				m_labelAmount.gameObject.SetActive( false );
			}

			SetInfo( item );
		}

		public void SetInfo(SDataItem item)
		{
			Color color = Util.GetItemGradeColor( item.Grade );
		
			m_sprItemBack.color = color;
			m_sprItem.spriteName = item.IconName;;

			m_labelName.color = color;
			m_labelName.text = Util.LocalizedNameString( item.Localize );

			string grade = Util.GetItemGradeString( item.Grade );
			// Two formatting passes share Util.sb: first the grade text is wrapped in color
			// markup, then that result fills the localized Equipment_Level format. Clearing
			// between the passes keeps the first result out of the second.
			string gradeColor = Util.sb.AppendFormat( Util.ColorMarkup(color), grade ).ToString();
			Util.sb.Remove(0, Util.sb.Length);

			m_labelGrade.text = Util.sb.AppendFormat( Util.LocalizedNameString("Equipment_Level"), gradeColor ).ToString();
			Util.sb.Remove(0, Util.sb.Length);

			if( item.Category == ItemCategory.Expendable ||
				item.Category == ItemCategory.Currency )
			{
				m_labelLevel.gameObject.SetActive( false );
			}
			else
			{
				m_labelLevel.gameObject.SetActive( true );
				m_labelLevel.text = Util.GetItemGradeStep( item.Step );
			}

			m_sprEquipped.gameObject.SetActive( false );
			m_sprMarking.gameObject.SetActive( false );
			m_sprUnselect.gameObject.SetActive( false );
		}

		public void Equip(bool flag)
		{
			m_sprEquipped.gameObject.SetActive( flag );
		}

		/// <summary>
		/// The overlay is inverted: Select(true) hides the unselect sprite and Select(false) shows
		/// it.
		/// </summary>
		public void Select(bool flag)
		{
			m_sprUnselect.gameObject.SetActive( !flag );
		}
	}	
}
