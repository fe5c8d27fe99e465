/*
 * Shows one numbered quest tag in a scrollable act quest list. It uses the same DicQuestCleared
 * keys as the world map marker, index times 10 plus quest level, with -1 or a missing entry
 * meaning not cleared. Cleared quests get the complete sprite and no tag. Quests whose
 * prerequisite is cleared but which are not cleared yet get the alarm. Every quest that is not
 * cleared shows its quest-type tag.
 */
using System;
using UnityEngine;

namespace Ire
{
	public class WorldStageQuestTag : MonoBehaviour {
		public UISprite m_sprTag;
		public HUDEventControlButton m_button;
		public UIDragScrollView m_dragScroll;
		public UILabel m_label;
		public UISprite m_spriteAlarm;
		public UISprite m_spriteComplete;

		public void Init(UIScrollView scroll, int indx, SDataQuest data)
		{
			m_spriteAlarm.cachedGameObject.SetActive( false );
			m_spriteComplete.cachedGameObject.SetActive( false );

			m_dragScroll.scrollView = scroll;
			// The tag number is 1-based: index 0 shows 1.
			m_label.text = ( indx + 1 ).ToString();

			if ( CheckClearQuest( data ) == false )
			{
				m_sprTag.gameObject.SetActive( true );
				switch( data.QuestType )
				{
					case QuestType.Main:
						m_sprTag.spriteName = "Mainquest";
						break;
					case QuestType.Sub:
						m_sprTag.spriteName = "Sidequest";
						break;
					case QuestType.Rift:
						m_sprTag.spriteName = "Subquest";
						break;
				}
			}
			else
			{
				m_sprTag.gameObject.SetActive( false );
			}
		}

		void ClearQuestSprite(SDataQuest quest)
		{
			switch( quest.QuestType )
			{
				case QuestType.Main:
					m_spriteComplete.spriteName = "BrokenMainquest";
					break;
				case QuestType.Sub:
					m_spriteComplete.spriteName = "BrokenSidequest";
					break;
				case QuestType.Rift:
					m_spriteComplete.spriteName = "BrokenSubquest";
					break;
			}
		}
		
		bool CheckClearQuest(SDataQuest quest)
		{
			m_spriteAlarm.gameObject.SetActive( false );
			m_spriteComplete.gameObject.SetActive( false );
			// TryGetValue runs before the PrevIndex test, so value1 is set either way and is 0 for
			// a missing key; a quest with no prerequisite therefore passes the -1 check.
			long key1 = quest.PrevIndex * 10 + quest.QuestLevel;
			int value1;
			if( Player.Instance.DicQuestCleared.TryGetValue( key1, out value1 ) || quest.PrevIndex == 0 )
			{
				if( value1 != -1 )
				{
					long key = quest.Index * 10 + quest.QuestLevel;
					int value;
					// Returns true only when the quest's own entry exists and is not -1; a -1
					// entry shows the alarm and falls through to the final false.
					if( Player.Instance.DicQuestCleared.TryGetValue( key, out value ) )
					{
						if( value != -1 )
						{
							m_spriteComplete.gameObject.SetActive( true );
							ClearQuestSprite( quest );
							return true;
						}
						else
						{
							m_spriteAlarm.gameObject.SetActive( true );
						}
					}
					else
					{
						m_spriteAlarm.gameObject.SetActive( true );
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
			return false;
		}
	}
}
