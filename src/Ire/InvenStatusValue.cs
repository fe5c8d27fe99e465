/*
 * Shows a status name, looked up as a localization key, next to a caller-formatted value in the
 * given color.
 */
using UnityEngine;

namespace Ire
{
	public class InvenStatusValue : MonoBehaviour {
		public UILabel m_labelName;
		public UILabel m_labelValue;
		
		public void Init(string name, string value, Color color)
		{
			m_labelName.text = Util.LocalizedNameString( name );
			m_labelValue.color = color;
			m_labelValue.text = value;
		}
	}
}
