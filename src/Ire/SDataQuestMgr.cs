/*
 * Groups quest records twice, by Index in dataList and by Act in dataActList, so one record sits
 * in both maps. Initialize rebuilds both groupings from a flat array, keeping input order inside
 * each group; lookups then read either map, and GetAllQuest flattens the Index grouping.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class SDataQuestMgr 
	{
		public Dictionary< int, SDataQuest[]> dataList = new Dictionary<int, SDataQuest[]>();
		public Dictionary< int, SDataQuest[]> dataActList = new Dictionary<int, SDataQuest[]>();
		public SDataQuestMgr()
		{
		}
			
		public void Clear()
		{
			// Each record is in both maps, so its Clear runs twice.
			foreach( SDataQuest[] quests in dataList.Values )
			{
				foreach( SDataQuest item in quests  )
				{
					item.Clear();
				}
			}

			foreach( SDataQuest[] items in dataActList.Values )
			{
				foreach( SDataQuest item in items  )
				{
					item.Clear();
				}
			}

			dataList.Clear();
			dataActList.Clear();
		}

		public bool Initialize( SDataQuest[] array )
		{
			dataList.Clear();
			dataActList.Clear();
			int length = array.Length;
			for ( int i = 0 ; i < length ; i++ )
			{
				SDataQuest data = array[i];
				SDataQuest[] quests = null;
				if( dataList.TryGetValue( data.Index, out quests ) == true )
				{
					// Growing by one with a copy keeps input order, so a group read in order A, B,
					// C stays A, B, C.
					SDataQuest[] newQuests = new SDataQuest[quests.Length+1];
					quests.CopyTo( newQuests, 0 );
					newQuests[newQuests.Length-1] = data;

					dataList[data.Index] = newQuests;
				}
				else
				{
					quests = new SDataQuest[1];
					quests[0] = data;
					dataList.Add( data.Index, quests );
				}

				quests = null;
				// Same append as above, keyed by Act, so records from many indexes share one Act
				// group.
				if( dataActList.TryGetValue( data.Act, out quests ) == true )
				{
					SDataQuest[] newQuests = new SDataQuest[quests.Length+1];
					quests.CopyTo( newQuests, 0 );
					newQuests[newQuests.Length-1] = data;

					dataActList[data.Act] = newQuests;

				}else
				{
					quests = new SDataQuest[1];
					quests[0] = data;
					dataActList.Add ( data.Act, quests );
				}
			}
			// Never fails: shared keys are grouped rather than rejected.
			return true;
		}

		public SDataQuest[] Find( int index )
		{
			SDataQuest[] quest = null;
			if ( dataList.TryGetValue( index, out quest) == true )
			{
				return quest;
			}
			return null;
		}

		public SDataQuest Find( int index, int grade )
		{
			SDataQuest[] quest = null;
			if ( dataList.TryGetValue( index, out quest) == true )
			{
				// grade is 1-based, so grade 1 returns the first record of the group; a grade of 0
				// or above the group length throws.
				return quest[grade - 1];
			}
			return null;
		}

		public SDataQuest[] FindAct( int act )
		{
			SDataQuest[] quest = null;
			if ( dataActList.TryGetValue( act, out quest) == true )
			{
				return quest;
			}
			return null;
		}

		/// <summary>
		/// 해당 장의 지정 레벨 퀘스트 목록.
		/// </summary>
		/// <param name="act">Act.</param>
		/// <param name="level">Level.</param>
		public List<SDataQuest> GetQuestsList(int act, int level)
		{
			SDataQuest[] quests = FindAct (act);

			// An unknown act gives null, while a known act with no quest at that level gives an
			// empty list.
			if (quests == null) {
				return null;
			}

			List<SDataQuest> newquests = new List<SDataQuest> ();

			for (int i = 0; i < quests.Length; i++) {
				SDataQuest quest = quests [i];

				if (quest.QuestLevel == level) {
					newquests.Add (quest);	
				}
			}
			return newquests;
		}

		public List<SDataQuest> GetAllQuest()
		{
			List<SDataQuest> quest_List = new List<SDataQuest>();
			// Returns an empty list until SystemDataMgr reports it is initialized.
			if ( SystemDataMgr.Instance.IsInitialized == true )
			{
				foreach( SDataQuest[] Quests in dataList.Values )
				{
					quest_List.AddRange( Quests );
				}
			}
			return quest_List;
		}
	}
}
