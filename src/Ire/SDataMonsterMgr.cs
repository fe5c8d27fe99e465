/*
 * Maps monster records by Index; Initialize rebuilds the map, Find returns a record or null, and
 * Clear calls each record's Clear before emptying it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class SDataMonsterMgr 
	{
		public Dictionary<int, SDataMonster> dataList = new Dictionary<int, SDataMonster>();
		public SDataMonsterMgr()
		{
		}

		public void Clear()
		{
			foreach( SDataMonster data in dataList.Values )
			{
				data.Clear();
			}

			dataList.Clear();
		}

		public bool Initialize( SDataMonster[] array )
		{
			dataList.Clear();

			int length = array.Length;
			for ( int i = 0 ; i < length ; i++ )
			{
				SDataMonster data = array[i];
				// A duplicate Index returns false, leaving earlier records in the map.
				if( dataList.ContainsKey( data.Index ) == true )
				{
					return false;
				}

				dataList.Add( data.Index, data );
			}
			return true;
		}

		public SDataMonster Find( int index )
		{
			SDataMonster monster = null;
			if ( dataList.TryGetValue( index ,out monster ) == true )
			{
				return monster;
			}
			return null;
		}
	}
}
