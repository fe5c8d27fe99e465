/*
 * Shows one stat line of an item's details with an icon, a name and already-formatted value text;
 * bSkill picks the second background sprite for skill stats and the first for all others.
 */
using UnityEngine;

namespace Ire
{
	public class InvenItemStatBox : MonoBehaviour {
		public UISprite m_background;
		public UISprite m_sprIcon;
		public UILabel m_labelName;
		public UILabel m_labelValue;
		
		public void Init(string name, string icon, string value, bool bSkill)
		{
			m_sprIcon.spriteName = icon;
			m_labelName.text = name;
			m_labelValue.text = value;

			if( bSkill )
			{
				m_background.spriteName = "Button_InventoryButton2";
			}
			else
			{
				m_background.spriteName = "Button_InventoryButton1";
			}
		}
	}	
}
