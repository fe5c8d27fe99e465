/*
 * Maps localization entries by Keyword; Initialize rebuilds the map from an array and Find returns
 * the entry or null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class SDataLocalizeMgr 
	{
		public Dictionary<string, SDataLocalize> dataList = new Dictionary<string, SDataLocalize>();
		public SDataLocalizeMgr()
		{
		}

		public bool Initialize( SDataLocalize[] arr )
		{
			dataList.Clear();

			int length = arr.Length;
			for ( int i = 0 ; i < length ; i++ )
			{
				SDataLocalize data = arr[i];
				// A repeated Keyword aborts with false, keeping the entries added before it.
				if( dataList.ContainsKey( data.Keyword ) == true )
				{
					return false;
				}

				dataList.Add( data.Keyword, data );
			}
			return true;
		}

		public SDataLocalize Find( string Keyword )
		{
			SDataLocalize Localize = null;
			if ( dataList.TryGetValue( Keyword, out Localize ) == true )
			{
				return Localize;
			}
			return null;
		}
	}
}
