/*
 * Parses action table CSV text into a list of Row objects and answers column lookups over it. Load
 * must run first: it clears the list, skips the header row, reads fifteen cells per row by
 * position and sets the loaded flag. Each Find_ method returns the first row whose column equals
 * the argument, or null, and each FindAll_ method returns every match in a new list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using C2TPro;

namespace Ire
{
	public class SystemData_ActionTable
	{
		/// <summary>
		/// False until a Load finishes; a later Load that throws partway leaves it at its previous
		/// value while the list is already cleared and partly refilled.
		/// </summary>
		private bool isLoaded;
		private List<Row> rowList = new List<Row>();

		public bool IsLoaded()
		{
			return isLoaded;
		}

		public List<Row> GetRowList()
		{
			return rowList;
		}

		public void Load( string csv )
		{
			rowList.Clear();
			string[][] strTable = CsvParser.Parse( csv );
	
			// Starts at 1 because row 0 holds column headers; every data row needs at least
			// fifteen cells or indexing throws.
			for( int i = 1; i < strTable.Length; ++i )
			{
				Row row = new Row();
				row.Key = strTable[i][0];
				row.Name = strTable[i][1];
				row.ProjectileName = strTable[i][2];
				row.Target = strTable[i][3];
				row.Type = strTable[i][4];
				// An empty or null cell becomes 0; other text goes through Convert.ToInt32, so it
				// must be a whole number, since "1.5" or "abc" throws FormatException.
				row.Angle =  string.IsNullOrEmpty( strTable[i][5] ) ? 0 : Convert.ToInt32( strTable[i][5] );
				row.Distance =  string.IsNullOrEmpty( strTable[i][6] ) ? 0 : Convert.ToInt32( strTable[i][6] );
				row.Speed =  string.IsNullOrEmpty( strTable[i][7] ) ? 0 : Convert.ToInt32( strTable[i][7] );
				row.HoldTime =  string.IsNullOrEmpty( strTable[i][8] ) ? 0 : Convert.ToInt32( strTable[i][8] );
				row.NumDot =  string.IsNullOrEmpty( strTable[i][9] ) ? 0 : Convert.ToInt32( strTable[i][9] );
				// Aim and Stick are kept as integers here, read the same way as the other numeric
				// cells.
				row.Aim =  string.IsNullOrEmpty( strTable[i][10] ) ? 0 : Convert.ToInt32( strTable[i][10] );
				row.Stick =  string.IsNullOrEmpty( strTable[i][11] ) ? 0 : Convert.ToInt32( strTable[i][11] );
				// Text columns are stored without conversion.
				row.NextAction = strTable[i][12];
				row.EffectName = strTable[i][13];
				row.AffectName = strTable[i][14];
				rowList.Add( row );
			}
			// Set only after every row parsed.
			isLoaded = true;
		}

		// Methods
		public int NumRows()
		{
			return rowList.Count;
		}

		public Row GetAt( int i )
		{
			// Indexes at or past Count return null; a negative index still reaches the list
			// indexer and throws.
			if( rowList.Count <= i )
			{
				return null;
			}
			return rowList[i];
		}

		// column: Key
		public Row Find_Key( string find )
		{
			// String columns compare with ==, which in C# is an exact, case-sensitive match.
			return rowList.Find( x => x.Key == find );
		}

		/// <summary>
		/// FindAll always returns a list, empty when nothing matches.
		/// </summary>
		public List<Row> FindAll_Key( string find )
		{
			return rowList.FindAll( x => x.Key == find );
		}

		// column: Name
		public Row Find_Name( string find )
		{
			return rowList.Find( x => x.Name == find );
		}

		public List<Row> FindAll_Name( string find )
		{
			return rowList.FindAll( x => x.Name == find );
		}

		// column: ProjectileName
		public Row Find_ProjectileName( string find )
		{
			return rowList.Find( x => x.ProjectileName == find );
		}

		public List<Row> FindAll_ProjectileName( string find )
		{
			return rowList.FindAll( x => x.ProjectileName == find );
		}

		// column: Target
		public Row Find_Target( string find )
		{
			return rowList.Find( x => x.Target == find );
		}

		public List<Row> FindAll_Target( string find )
		{
			return rowList.FindAll( x => x.Target == find );
		}

		// column: Type
		public Row Find_Type( string find )
		{
			return rowList.Find( x => x.Type == find );
		}

		public List<Row> FindAll_Type( string find )
		{
			return rowList.FindAll( x => x.Type == find );
		}

		// column: Angle
		public Row Find_Angle( int find )
		{
			// Numeric lookups compare against the parsed value, so a row with an empty Angle cell
			// matches 0.
			return rowList.Find( x => x.Angle == find );
		}

		public List<Row> FindAll_Angle( int find )
		{
			return rowList.FindAll( x => x.Angle == find );
		}

		// column: Distance
		public Row Find_Distance( int find )
		{
			return rowList.Find( x => x.Distance == find );
		}

		public List<Row> FindAll_Distance( int find )
		{
			return rowList.FindAll( x => x.Distance == find );
		}

		// column: Speed
		public Row Find_Speed( int find )
		{
			return rowList.Find( x => x.Speed == find );
		}

		public List<Row> FindAll_Speed( int find )
		{
			return rowList.FindAll( x => x.Speed == find );
		}

		// column: HoldTime
		public Row Find_HoldTime( int find )
		{
			return rowList.Find( x => x.HoldTime == find );
		}

		public List<Row> FindAll_HoldTime( int find )
		{
			return rowList.FindAll( x => x.HoldTime == find );
		}

		// column: NumDot
		public Row Find_NumDot( int find )
		{
			return rowList.Find( x => x.NumDot == find );
		}

		public List<Row> FindAll_NumDot( int find )
		{
			return rowList.FindAll( x => x.NumDot == find );
		}

		// column: Aim
		public Row Find_Aim( int find )
		{
			return rowList.Find( x => x.Aim == find );
		}

		public List<Row> FindAll_Aim( int find )
		{
			return rowList.FindAll( x => x.Aim == find );
		}

		// column: Stick
		public Row Find_Stick( int find )
		{
			return rowList.Find( x => x.Stick == find );
		}

		public List<Row> FindAll_Stick( int find )
		{
			return rowList.FindAll( x => x.Stick == find );
		}

		// column: NextAction
		public Row Find_NextAction( string find )
		{
			return rowList.Find( x => x.NextAction == find );
		}

		public List<Row> FindAll_NextAction( string find )
		{
			return rowList.FindAll( x => x.NextAction == find );
		}

		// column: EffectName
		public Row Find_EffectName( string find )
		{
			return rowList.Find( x => x.EffectName == find );
		}

		public List<Row> FindAll_EffectName( string find )
		{
			return rowList.FindAll( x => x.EffectName == find );
		}

		// column: AffectName
		public Row Find_AffectName( string find )
		{
			return rowList.Find( x => x.AffectName == find );
		}

		public List<Row> FindAll_AffectName( string find )
		{
			return rowList.FindAll( x => x.AffectName == find );
		}

		/// <summary>
		/// Plain record of one CSV data row; fields follow the column order Load reads, Key at
		/// column 0 through AffectName at column 14.
		/// </summary>
		public class Row 
		{
			public string Key;
			public string Name;
			public string ProjectileName;
			public string Target;
			public string Type;
			/// <summary>
			/// Numeric fields are 0 when their cell was empty.
			/// </summary>
			public int Angle;
			public int Distance;
			public int Speed;
			public int HoldTime;
			public int NumDot;
			public int Aim;
			public int Stick;
			public string NextAction;
			public string EffectName;
			public string AffectName;
		}
	}
}
