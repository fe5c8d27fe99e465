/*
 * Groups random skill records by Index into arrays in input order; Find returns a group or null
 * and Clear calls each record's Clear before emptying the map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	public class SDataRandomSkillMgr 
	{
		public Dictionary<int, SDataRandomSkill[]> dataList = new Dictionary<int, SDataRandomSkill[]>();
		public SDataRandomSkillMgr()
		{
		}

		public bool Initialize( SDataRandomSkill[] array )
		{
		
			dataList.Clear();
			int length = array.Length;
			for ( int i = 0 ; i < length ; i++ )
			{
				
				SDataRandomSkill data = array[i];
				SDataRandomSkill[] skills = null;
			
				// A shared Index is appended to its group, not rejected, so Initialize always
				// returns true; three records with Index 5 give a group of length 3.
				if( dataList.TryGetValue( data.Index, out skills ) == true )
				{
					
					SDataRandomSkill[] newSkills = new SDataRandomSkill[skills.Length + 1];
					skills.CopyTo( newSkills, 0 );
					newSkills[newSkills.Length-1] = data;
				
					dataList[data.Index] = newSkills;
				}
				else
				{
				
					skills = new SDataRandomSkill[1];
					skills[0] = data;
					dataList.Add( data.Index, skills );
				
				}
			}
			return true;
		}

		public SDataRandomSkill[] Find( int index )
		{
			SDataRandomSkill[] skill = null;
			if ( dataList.TryGetValue( index, out skill) == true )
			{
				return skill;
			}
			return null;
		}

		public void Clear()
		{
			// Each record is cleared once since it sits in one group.
			foreach( SDataRandomSkill[] randomskills in dataList.Values )
			{
				foreach( SDataRandomSkill randomskill in randomskills  )
				{
					randomskill.Clear();
				}
			}
			dataList.Clear();
		}
	}
}
