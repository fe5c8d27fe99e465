/*
 * Controls one act marker on the world map. It loads the act's quest list for the player's current
 * play round, shows the quest type sprite, and decides whether the marker is locked, has a quest
 * waiting (alarm) or is fully cleared. Progress comes from Player.Instance.DicQuestCleared, keyed
 * by a quest index times 10 plus the quest level, where a missing entry or -1 means not cleared.
 * Init runs from Start, then CheckOpenArea tests the first quest's prerequisite and
 * CheckClearQuest counts cleared quests. Open and clear particle effects are created at most once
 * each and destroyed with their resources in OnDisable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	public class WorldStageInfo : MonoBehaviour {
		public int m_nAct;
		[HideInInspector]
		public int m_nQuest;
		public UISprite m_sprQuest;
		public UISprite m_sprAlram;
		public UISprite m_sprComplete;
		public HUDEventControlButton m_button;
		/// <summary>
		/// Quests of this act for the current play round; index 0 decides the sprite type and the
		/// lock.
		/// </summary>
		public List<SDataQuest> m_listQuest = new List<SDataQuest>();
		[HideInInspector]
		public QuestType m_questType;
		[HideInInspector]
		public bool m_IsLock;
		/// <summary>
		/// Number of retries Init has scheduled while quest data was unavailable.
		/// </summary>
		int researchCount = 0;
		
		private bool m_bOpened = false;
		[HideInInspector]
		public bool m_bCleared = false;

		private GameObject m_goEffectClear = null;
		private GameObject m_goEffectOpen = null;

		public void SaveLastQuestIndex()
		{
			// The key is the act number appended to "QuestAct", so each act keeps its own last
			// quest index; the value is written and saved at once.
			string key = Util.AppendString( "QuestAct", m_nAct );
			SaveDataMgr.WriteApplicationData<int>( key, m_nQuest );
			SaveDataMgr.SaveApplicationData();
		}

		public void LoadLastQuestIndex()
		{
			string key = Util.AppendString( "QuestAct", m_nAct );
			int indx;
			// If nothing is stored, m_nQuest keeps its current value.
			if( SaveDataMgr.LoadApplicationData<int>( key, out indx ) == true )
			{
				m_nQuest = indx;
			}
		}

		void Start()
		{
			Init();
		}

		void SetQuestSprite()
		{
			// Only the first quest's type chooses the sprite, and a type outside the three cases
			// keeps the existing name. The button's normal sprite is synced so the marker keeps
			// that look when not pressed.
			switch( m_listQuest[0].QuestType )
			{
				case QuestType.Main:
					m_sprQuest.spriteName = "Mainquest";
					break;
				case QuestType.Sub:
					m_sprQuest.spriteName = "Sidequest";
					break;
				case QuestType.Rift:
					m_sprQuest.spriteName = "Subquest";
					break;
			}

			m_button.m_button.normalSprite = m_sprQuest.spriteName;
		}

		public void Init()
		{
			LoadLastQuestIndex();

			// The list is rebuilt from scratch on every Init, including retries.
			m_listQuest.Clear();
			List<SDataQuest> list = SystemDataMgr.Instance.QuestMgr.GetQuestsList( m_nAct, Player.Instance.PlayRounds );

			// A player that is not initialized, or an empty list, leaves the marker locked with
			// its collider off.
			if( Player.Instance.IsInitialize && list != null && list.Count != 0 )
			{
				for( int i = 0; i < list.Count; i++ )
				{
					m_listQuest.Add( list[i] );
				}

				m_questType = m_listQuest[0].QuestType;

				SetQuestSprite();
				CheckOpenArea();
			}
			else
			{
				transform.GetChild( 0 ).GetComponent<Collider>().enabled = false;
				m_IsLock = true;
				m_sprAlram.gameObject.SetActive( false );
				m_sprComplete.gameObject.SetActive( false );
				m_sprQuest.spriteName = "Lock_Mainquest";
				// Retries every half second through Start. Because researchCount is checked before
				// it is incremented, calls at counts 0 to 4 schedule a retry and the call at 5
				// stops, giving at most five retries after the first attempt.
				if( researchCount > 4 )
				{
					return;
				}

				Invoke ("Start", 0.5f);
				researchCount++;
			}
		}

		public bool CheckOpenArea()
		{
			// Debug clear mode unlocks every marker without checking progress and hides the
			// complete sprite.
			if( GameCore.m_bDebugClearMode )
			{
				m_sprComplete.gameObject.SetActive( false );
				transform.GetChild(0).GetComponent<Collider>().enabled = true;
				m_IsLock = false;
				return true;
			}

			if( m_listQuest == null || m_listQuest.Count == 0 )
			{
				return false;
			}

			SetQuestSprite();

			// A first quest with no prerequisite opens the marker at once.
			if( m_listQuest[0].PrevIndex == 0 )
			{
				transform.GetChild(0).GetComponent<Collider>().enabled = true;
				m_IsLock = false;
				return CheckClearQuest();
			}
			
			// Prerequisite key of the first quest, e.g. PrevIndex 12 and QuestLevel 3 give 123;
			// the marker opens only if that entry exists and is not -1.
			long key = m_listQuest[0].PrevIndex * 10 + m_listQuest[0].QuestLevel;
			int value;
			if( Player.Instance.DicQuestCleared.TryGetValue( key, out value ) )
			{
				if( value != -1 )
				{
					transform.GetChild(0).GetComponent<Collider>().enabled = true;
					m_IsLock = false;
					return CheckClearQuest();
				}
			}
			// Any other case locks the marker, hides the alarm and complete sprites and shows the
			// locked sprite.
			transform.GetChild(0).GetComponent<Collider>().enabled = false;
			m_IsLock = true;
			m_sprAlram.gameObject.SetActive( false );
			m_sprComplete.gameObject.SetActive( false );
			m_sprQuest.spriteName = "Lock_Mainquest";

			return false;
		}

		/// <summary>
		/// Expects at least one quest in the list, since the all-cleared branch reads the first
		/// one.
		/// </summary>
		public bool CheckClearQuest()
		{
			m_sprAlram.gameObject.SetActive( false );
			m_sprComplete.gameObject.SetActive( false );
			int nClearCount = 0;
			for (int i = 0; i < m_listQuest.Count; i++)
			{
				// A quest is considered only if its prerequisite is cleared or it has none.
				// TryGetValue runs first and always assigns value1, which is 0 when the key is
				// missing, so a quest with PrevIndex 0 passes the -1 check.
				long key1 = m_listQuest[i].PrevIndex * 10 + m_listQuest[i].QuestLevel;
				int value1;
				if( Player.Instance.DicQuestCleared.TryGetValue( key1, out value1 ) || m_listQuest[i].PrevIndex == 0 )
				{
					if( value1 != -1 )
					{
						long key = m_listQuest[i].Index * 10 + m_listQuest[i].QuestLevel;
						int value;
						// A reachable quest whose own entry exists and is not -1 counts as
						// cleared; a missing or -1 entry shows the alarm and, for the first quest,
						// the open effect.
						if( Player.Instance.DicQuestCleared.TryGetValue( key, out value ) )
						{
							if( value != -1 )
							{
								nClearCount++;
							}
							else
							{
								m_sprAlram.gameObject.SetActive( true );
								CreateOpenEffect(i);
							}
						}
						else
						{
							m_sprAlram.gameObject.SetActive( true );
							CreateOpenEffect(i);
						}
					}
				}
			}

			// Quests behind an uncleared prerequisite are never counted, so the broken sprite
			// appears only when every quest is both reachable and cleared.
			if( nClearCount == m_listQuest.Count )
			{
				m_sprAlram.gameObject.SetActive( false );

				switch( m_listQuest[0].QuestType )
				{
					case QuestType.Main:
						m_sprQuest.spriteName = "BrokenMainquest";
						break;
					case QuestType.Sub:
						m_sprQuest.spriteName = "BrokenSidequest";
						break;
					case QuestType.Rift:
						m_sprQuest.spriteName = "BrokenSubquest";
						break;
				}

				m_button.m_button.normalSprite = m_sprQuest.spriteName; 
				return true;
			}
			else
			{
				return false;
			}
		}

		public void CreateClearEffect()
		{
			// Guarded by m_bCleared, so repeated calls create one effect per instance.
			if( m_bCleared )
				return;

			m_bCleared = true;

			GameObject effect = ResourcesMgr.LoadResource( "Particle/UI/UI_Kerr_Reward_01" ) as GameObject;
			m_goEffectClear = UnityEngine.Object.Instantiate( effect, Vector3.zero, Quaternion.identity ) as GameObject;
			m_goEffectClear.transform.parent = transform;
			m_goEffectClear.transform.localScale = Vector3.one;
			m_goEffectClear.transform.localPosition = Vector3.zero;
		}

		void CreateOpenEffect(int indx)
		{
			// Only the first quest triggers the open effect, and only once per instance.
			if( indx != 0 )
				return;

			if( m_bOpened )
				return;

			m_bOpened = true;

			GameObject effect = ResourcesMgr.LoadResource( "Particle/UI/UI_LeteGift_01" ) as GameObject;
			m_goEffectOpen = UnityEngine.Object.Instantiate( effect, Vector3.zero, Quaternion.identity ) as GameObject;
			m_goEffectOpen.transform.parent = transform;
			m_goEffectOpen.transform.localScale = Vector3.one;
			m_goEffectOpen.transform.localPosition = Vector3.zero;
		}

		void OnDisable()
		{
			// Effects are destroyed through their ObjectDestructor when one is present, and each
			// particle resource is unloaded only if its effect was created here.
			if( m_goEffectClear != null )
			{
				ObjectDestructor des = m_goEffectClear.GetComponent<ObjectDestructor>();
				if( des != null )
				{
					des.DestroyNow();
				}
				m_goEffectClear = null;
				ResourcesMgr.UnLoadResource( "Particle/UI/UI_Kerr_Reward_01" );
			}

			if( m_goEffectOpen != null )
			{
				ObjectDestructor des = m_goEffectOpen.GetComponent<ObjectDestructor>();
				if( des != null )
				{
					des.DestroyNow();
				}
				m_goEffectOpen = null;
				ResourcesMgr.UnLoadResource( "Particle/UI/UI_LeteGift_01" );
			}
		}
	}
}
