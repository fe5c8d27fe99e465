/*
 * Fills one passive-skill box from an Ability: icon, localized name and a description line. A
 * skill value of exactly 0 counts as not yet active; it shows the unlock sprite and uses the
 * contents key made of the skill name plus "Deactivate". Any other value is rounded, three
 * decimals for evade upgrades and two otherwise, and inserted into the skill's localized contents
 * format. A null ability leaves the box unchanged.
 */
using UnityEngine;


namespace Ire
{
	public class CharacterPassiveBox : MonoBehaviour {
		public UISprite m_sprIcon;
		public UILabel m_labelName;
		public UILabel m_labelDescription;
		public UISprite m_sprUnlock;

		[HideInInspector]
		public float m_value;
		[HideInInspector]
		public SkillType m_skillType;

		public void Init(Ability ability, SkillType _type )
		{
			if( ability != null )
			{
				m_skillType = _type;
				m_value = ability.GetSkillValue( _type );
				SDataSkill data = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill( _type );
				m_sprIcon.spriteName = data.IconName;
				m_labelName.text = Util.LocalizedNameString( _type.ToString() );
				if( m_value == 0f )
				{
					string content		= Util.AppendString( _type.ToString(), "Deactivate" );
					m_labelDescription.text = Util.LocalizedContentsString( content );
					m_sprUnlock.gameObject.SetActive( true );
				}
				else
				{
					string value;
					if( _type == SkillType.UpgradeEvade )
					{
						value = Util.AppendString( Util.ReviseFloatError( m_value, 3 ) );
					}
					else
					{
						value = Util.AppendString( Util.ReviseFloatError( m_value, 2 ) );
					}
					string content			= Util.LocalizedContentsString( _type.ToString() );
					m_labelDescription.text	= Util.sb.AppendFormat( content, value ).ToString();
					Util.sb.Remove(0, Util.sb.Length);
					m_sprUnlock.gameObject.SetActive( false );
				}
			}
		}
	}
}
