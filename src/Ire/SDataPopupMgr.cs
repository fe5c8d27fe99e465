/*
 * Maps popup records by PopupType so each type has one record; Find returns it or null and Clear
 * calls each record's Clear before emptying the map.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class SDataPopupMgr 
	{
		
		public Dictionary< PopupType, SDataPopup> dataList = new Dictionary< PopupType, SDataPopup>();
		public SDataPopupMgr()
		{
		}

		public bool Initialize( SDataPopup[] array )
		{
			dataList.Clear();

			int length = array.Length;
			for ( int i = 0 ; i < length ; i++ )
			{
				SDataPopup data = array[i];
				// A repeated Type returns false, leaving earlier records in place.
				if( dataList.ContainsKey( data.Type ) )
				{
					return false;
				}

				dataList.Add( data.Type, data );
			}
			return true;
		}

		public void Clear()
		{
			foreach( SDataPopup data in dataList.Values )
			{
				data.Clear ();
			}

			dataList.Clear();
		}

		public SDataPopup Find( PopupType type )
		{
			SDataPopup popup = null;
			if ( dataList.TryGetValue( type, out popup ) == true )
			{
				return popup;
			}
			return null;
		}
	}
}
