/*
 * Maps NPC records by Index and resolves an NPC's nine equipment fields into item data through the
 * global item manager. Initialize rebuilds the map and must run before Find or GetNPCItems; Clear
 * calls each record's Clear first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class SDataNPCMgr 
	{
		public Dictionary< int, SDataNPC> dataList = new Dictionary< int, SDataNPC>();

		public SDataNPCMgr()
		{
		}

		public bool Initialize( SDataNPC[] array )
		{
			dataList.Clear();

			int length = array.Length;
			for ( int i = 0 ; i < length ; i++ )
			{
				SDataNPC data = array[i];
				// A duplicate Index returns false, leaving earlier records in the map.
				if( dataList.ContainsKey( data.Index ) == true )
				{
					return false;
				}

				dataList.Add( data.Index, data );
			}
			return true;
		}

		public void Clear()
		{
			foreach( SDataNPC data in dataList.Values )
			{
				data.Clear();
			}

			dataList.Clear();
		}

		public SDataNPC Find( int index )
		{
			SDataNPC NPC = null;
			if ( dataList.TryGetValue( index, out NPC ) == true )
			{
				return NPC;
			}
			return null;
		}

		/// <summary>
		/// NPC의 착용장비정보 가져오기
		/// </summary>
		/// <param name="index">Index.</param>
		public List<SDataItem> GetNPCItems( int index )
		{
			SDataNPC NPC = Find(index);
			// Stays null for an unknown index, so callers must check before use.
			List<SDataItem> ItemList = null;
			if( NPC != null )
			{
				// Always nine entries in fixed slot order, Weapon first and Bracelet last, so
				// callers can address a slot by position.
				ItemList = new List<SDataItem>();
				ItemList.Add ( SystemDataMgr.Instance.ItemMgr.Find( NPC.Weapon, false));
				ItemList.Add ( SystemDataMgr.Instance.ItemMgr.Find( NPC.Head, false));
				ItemList.Add ( SystemDataMgr.Instance.ItemMgr.Find( NPC.Upper, false));
				ItemList.Add ( SystemDataMgr.Instance.ItemMgr.Find( NPC.Lower, false));
				ItemList.Add ( SystemDataMgr.Instance.ItemMgr.Find( NPC.Gloves, false));
				ItemList.Add ( SystemDataMgr.Instance.ItemMgr.Find( NPC.Boots, false));
				ItemList.Add ( SystemDataMgr.Instance.ItemMgr.Find( NPC.Ring, false));
				ItemList.Add ( SystemDataMgr.Instance.ItemMgr.Find( NPC.Necklace, false));
				ItemList.Add ( SystemDataMgr.Instance.ItemMgr.Find( NPC.Bracelet, false));
			}
			return ItemList;
		}
	}
}
