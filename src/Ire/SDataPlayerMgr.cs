/*
 * Maps per-level player records by Level, raises Define.MaxPlayerLv to the highest level loaded,
 * and finds the record whose experience range holds a given value.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class SDataPlayerMgr
	{
		public Dictionary<int, SDataPlayer> dataList = new Dictionary< int, SDataPlayer >();
		public SDataPlayerMgr()
		{
		}

		public bool Initialize( SDataPlayer[] array )
		{
			dataList.Clear();

			int length = array.Length;
			for ( int i = 0 ; i < length ; i++ )
			{
				SDataPlayer data = array[i];
				if( dataList.ContainsKey( data.Level ) == true )
				{
					return false;
				}
				//MaxLevel
				Define.MaxPlayerLv = Define.MaxPlayerLv < data.Level ? data.Level: Define.MaxPlayerLv;
				dataList.Add( data.Level, data );
			}

			return true;
		}

		public void Clear()
		{
			foreach( SDataPlayer data in dataList.Values )
			{
				data.Clear();
			}

			dataList.Clear();
		}

		/// <summary>
		/// 플레이어 레벨로 데이터 찾기
		/// </summary>
		/// <param name="level">Level.</param>
		public SDataPlayer Find( int level )
		{
			SDataPlayer player = null;
			if ( dataList.TryGetValue( level, out player ) == true )
			{
				return player;
			}
			return null;
		}

		/// <summary>
		/// 경험치 값에 포함되는 SDataPlayer 데이터 찾기
		/// </summary>
		/// <param name="exp">Exp.</param>
		public SDataPlayer FindByExp( long exp )
		{
			Dictionary<int, SDataPlayer>.ValueCollection e = dataList.Values;
			Dictionary<int, SDataPlayer>.ValueCollection.Enumerator enumerator = e.GetEnumerator();
			while( enumerator.MoveNext() )
			{
				// Both bounds are inclusive, so with Start_Exp 100 and End_Exp 199 an exp of 199
				// matches; the first match found wins, and null means no range holds it.
				if( enumerator.Current.Start_Exp <= exp && enumerator.Current.End_Exp >= exp )
				{
					return enumerator.Current;
				}
			}

			return null;
		}
	}
}
