/*
 * Shows a short colored message label and returns it to the UI pool after a delay. One Init prints
 * an item name with its count in the item's grade color for two seconds. The other looks up a key
 * in the name, contents or tooltip table and shows it for the given time.
 */
using UnityEngine;

namespace Ire
{
	public class PlayTossInfo : MonoBehaviour {
		public UILabel m_labelTossInfo;

		public void Init(SDataItem item, int count)
		{
			Color color		= Util.GetItemGradeColor(item.Grade);
			// Example: a count of 3 gives "<localized name> (3)" before the color markup is
			// applied.
			string name		= Util.AppendString(Util.LocalizedNameString(item.Localize), " (", count.ToString(), ")");
			m_labelTossInfo.text = Util.sb.AppendFormat( Util.ColorMarkup(color), name ).ToString();
			Util.sb.Remove(0, Util.sb.Length);

			Invoke("Destroy", 2f);
		}

		public void Init(string key, float time, Color color, LocalizeType type)
		{
			// A type outside these three leaves the label text as it was but still schedules
			// removal.
			switch( type )
			{
				case LocalizeType.Name:
					string name	= Util.LocalizedNameString( key );
					m_labelTossInfo.text = Util.sb.AppendFormat( Util.ColorMarkup(color), name ).ToString();
					Util.sb.Remove(0, Util.sb.Length);
					break;
				case LocalizeType.Contents:
					string content = Util.LocalizedContentsString( key );
					m_labelTossInfo.text = Util.sb.AppendFormat( Util.ColorMarkup(color), content ).ToString();
					Util.sb.Remove(0, Util.sb.Length);
					break;
				case LocalizeType.ToolTip:
					string tooltip = Util.LocalizedTooltipString( key );
					m_labelTossInfo.text = Util.sb.AppendFormat( Util.ColorMarkup(color), tooltip ).ToString();
					Util.sb.Remove(0, Util.sb.Length);
					break;
			}

			Invoke("Destroy", time);
		}

		public void Destroy()
		{
			// CancelInvoke drops any pending scheduled Destroy so a manual call is not followed by
			// a second one; the label then moves up one level in the hierarchy before going back
			// to the pool.
			CancelInvoke();
			transform.parent = transform.parent.parent;
			Pools.DespawnUI( gameObject );
		}
	}	
}
