/*
 * Holds the label, sprite and button references and a value for one shop entry, with no behavior
 * of its own.
 */
using UnityEngine;

namespace Ire
{
	public class ItemShopBox : MonoBehaviour {
		public UILabel m_labelValue;
		public UILabel m_labelPrice;
		public UISprite m_sprIcon;
		public UISprite m_sprValueIcon;
		[HideInInspector]
		public int m_nValue;
		public HUDEventControlButton m_button;
	}	
}
