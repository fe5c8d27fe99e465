/*
 * Maps skill records by SkillType; FindSkill and FindBuff read the same map with the same lookup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	public class SDataSkillMgr
	{
		public Dictionary<SkillType, SDataSkill> dataList = new Dictionary<SkillType, SDataSkill>();
		public SDataSkillMgr()
		{
		}

		public bool Initialize( SDataSkill[] array )
		{
			dataList.Clear();

			int length = array.Length;
			for ( int i = 0 ; i < length ; i++ )
			{
				SDataSkill data = array[i];

				// No duplicate check: Dictionary.Add throws ArgumentException on a repeated Type
				// instead of returning false.
				dataList.Add( data.Type, data );
			}
			return true;
		}

		public void Clear()
		{
			// Calls each record's Clear before emptying the map.
			foreach( SDataSkill data in dataList.Values )
			{
				data.Clear();
			}

			dataList.Clear();
		}

		public SDataSkill FindSkill( SkillType type )
		{
			SDataSkill skill = null;
			if ( dataList.TryGetValue( type, out skill ) == true )
			{
				return skill;
			}
			return null;
		}

		public SDataSkill FindBuff( SkillType type )
		{
			SDataSkill skill = null;
			if ( dataList.TryGetValue( type, out skill ) == true )
			{
				return skill;
			}
			return null;
		}
	}
}
