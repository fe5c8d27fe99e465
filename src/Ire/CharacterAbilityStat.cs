/*
 * Drives one skill row of the character ability screen. It shows the skill's level, or a max
 * marker from level 10, along with its icon and name, and builds a tooltip that fills the skill's
 * value into a localized format string. The value comes from AbilityCalculator using skill points
 * equal to the skill's grade times its level, and GetNextDescription does the same for one level
 * higher. Init must run before GetNextDescription, since that method reads the skill data Init
 * looks up. A re-Init with a higher level spawns a particle effect, which DestroyEffects removes.
 */
using UnityEngine;

namespace Ire
{
	public class CharacterAbilityStat : MonoBehaviour {
		public UILabel m_labelPoint;
		public UISprite m_sprIcon;
		public UISprite m_sprMax;
		public SkillType m_typeSkill;
		public HUDEventControlButton m_button;
		
		[HideInInspector]
		public int m_level;
		[HideInInspector]
		public string m_name;
		[HideInInspector]
		public string m_description;
		[HideInInspector]
		public int m_index;

		private string m_strPerStat;
		private int m_skillPoint;
		private int m_maxLevel;
		private SDataSkill m_dataSkill;
		private bool m_bInit;

		/// <summary>
		/// Destroys every ObjectDestructor under this row, which includes the level-up effects Init
		/// adds as children, and unloads their particle resource.
		/// </summary>
		public void DestroyEffects()
		{
			ResourcesMgr.UnLoadResource( "Particle/UI/UI_Reforging_Skill_01" );
			ObjectDestructor[] destorys = GetComponentsInChildren<ObjectDestructor>();
			for( int i = 0; i < destorys.Length; i++ )
			{
				destorys[i].DestroyNow();
			}
		}

		public void Init(int level)
		{
			// The first call only records the level; later calls with a level higher than the
			// stored one play the level-up effect at the point label's position.
			if( m_bInit )
			{
				if( level > m_level )
				{
					GameObject effect = ResourcesMgr.LoadResource( "Particle/UI/UI_Reforging_Skill_01" ) as GameObject;
					GameObject go = Object.Instantiate( effect, Vector3.zero, Quaternion.identity ) as GameObject;
					go.transform.parent = transform;
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = m_labelPoint.transform.localPosition;
				}
			}

			m_bInit = true;
			m_maxLevel = 10;
			m_level = level;
			// Levels below 10 show the number; 10 and above hide it and show the max sprite
			// instead.
			if( m_level < m_maxLevel )
			{
				m_labelPoint.gameObject.SetActive( true );
				m_labelPoint.text = m_level.ToString();
				m_sprMax.gameObject.SetActive( false );
			}
			else
			{
				m_labelPoint.gameObject.SetActive( false );
				m_sprMax.gameObject.SetActive( true );
			}
			m_dataSkill = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill( m_typeSkill );
			m_sprIcon.spriteName = m_dataSkill.IconName;

			m_name = Util.LocalizedNameString( m_typeSkill.ToString() );

			// Skill points scale linearly with level, e.g. grade 3 at level 4 gives 12 points.
			m_skillPoint = m_dataSkill.Grade * m_level;
			m_description = "";

			Ability ability = AbilityCalculator.GetSkillAbility( m_dataSkill, m_skillPoint );
			if( ability != null )
			{
				float value = ability.GetSkillValue( m_typeSkill );
				// Evade upgrades are rounded to three decimals, all other skills to two.
				if( m_typeSkill == SkillType.UpgradeEvade )
				{
					m_strPerStat = Util.AppendString( Util.ReviseFloatError( value, 3 ) );
				}
				else
				{
					m_strPerStat = Util.AppendString( Util.ReviseFloatError( value, 2 ) );
				}

				// The ability object is handed back to the calculator once its value is read, so
				// it is not used after this line.
				AbilityCalculator.RefundAbilityVariable( ability );

				m_description = Util.LocalizedTooltipString( m_typeSkill.ToString() );
			}
			else
			{
				m_description = Util.LocalizedNameString( m_typeSkill.ToString() );
			}
			// The description is a format string whose placeholder receives the value text; the
			// shared builder is emptied right after so the next user of Util.sb starts clean.
			m_description = Util.sb.AppendFormat( m_description, m_strPerStat ).ToString();
			Util.sb.Remove(0, Util.sb.Length);
		}

		public string GetNextDescription()
		{
			string text = "";
			// Same calculation as Init but for level + 1; returns an empty string when no ability
			// is produced.
			int nPoint = m_dataSkill.Grade * ( m_level + 1 );
			Ability ability = AbilityCalculator.GetSkillAbility( m_dataSkill, nPoint );
			if( ability != null )
			{
				float value = ability.GetSkillValue( m_typeSkill );
				if( m_typeSkill == SkillType.UpgradeEvade )
				{
					text = Util.AppendString( Util.ReviseFloatError( value, 3 ) );
				}
				else
				{
					text = Util.AppendString( Util.ReviseFloatError( value, 2 ) );
				}

				AbilityCalculator.RefundAbilityVariable( ability );

				string description = Util.LocalizedTooltipString( m_typeSkill.ToString() );
				text = Util.sb.AppendFormat( description, text ).ToString();
				Util.sb.Remove(0, Util.sb.Length);
			}

			return text;
		}
	}	
}
