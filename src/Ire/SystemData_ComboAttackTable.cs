/*
 * Loads combo attack rows from CSV text and looks them up by column. All seven columns are kept as
 * the parser returned them, with no numeric conversion, so nothing is defaulted to 0. Load clears
 * rowList, skips the first parsed line and builds one Row per remaining line. Find_ returns the
 * first match or null and FindAll_ a new list of every match.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using C2TPro;

namespace Ire
{
    public class SystemData_ComboAttackTable
    {
        private bool isLoaded = false;
        private List<Row> rowList = new List<Row>();

        public SystemData_ComboAttackTable()
        {
        }
        
        public bool IsLoaded()
        {
            return isLoaded;
        }

        /// <summary>
        /// Returns the internal list, so a caller's edits change what later lookups see.
        /// </summary>
        public List<Row> GetRowList()
        {
            return rowList;
        }

        public void Load(string csv)
        {
	        rowList.Clear();

	        string[][] parsed = CsvParser.Parse(csv);
	        // Each data line needs at least seven cells, or the array index throws partway through
	        // and rows added before it stay in rowList.
	        for (int i = 1; i < parsed.Length; i++)
	        {
		        Row row = new Row();      
				row.WeaponType = parsed[i][0]; 
				// Stance is stored as text, so Find_Stance matches only identical text, compared
				// ordinally and case-sensitively.
				row.Stance = parsed[i][1]; 
				row.Combo1 = parsed[i][2]; 
				row.Combo2 = parsed[i][3]; 
				row.Combo3 = parsed[i][4]; 
				row.Combo4 = parsed[i][5]; 
				row.Combo5 = parsed[i][6]; 
		        rowList.Add(row);
	        }
	        isLoaded = true;
        }
        
        public int NumRows()
        {
	        return rowList.Count;
        }

        /// <summary>
        /// Null for i &gt;= NumRows(); a negative i throws from the list indexer.
        /// </summary>
        public Row GetAt(int i)
        {
	        if (rowList.Count <= i)
		        return null;

	        return rowList[i];
        }
        
        public Row Find_WeaponType(string find)
        {
	        return rowList.Find(x => x.WeaponType == find);
        }
        
        public List<Row> FindAll_WeaponType(string find)
        {
	        return rowList.FindAll(x => x.WeaponType == find);
        }
        
        public Row Find_Stance(string find)
        {
	        return rowList.Find(x => x.Stance == find);
        }
        
        public List<Row> FindAll_Stance(string find)
        {
	        return rowList.FindAll(x => x.Stance == find);
        }
        
        /// <summary>
        /// The five Combo columns are searched one at a time, so finding rows that use a step in
        /// any slot takes one call per column.
        /// </summary>
        public Row Find_Combo1(string find)
        {
	        return rowList.Find(x => x.Combo1 == find);
        }
        
        public List<Row> FindAll_Combo1(string find)
        {
	        return rowList.FindAll(x => x.Combo1 == find);
        }
        
        public Row Find_Combo2(string find)
        {
	        return rowList.Find(x => x.Combo2 == find);
        }
        
        public List<Row> FindAll_Combo2(string find)
        {
	        return rowList.FindAll(x => x.Combo2 == find);
        }
        
        public Row Find_Combo3(string find)
        {
	        return rowList.Find(x => x.Combo3 == find);
        }
        
        public List<Row> FindAll_Combo3(string find)
        {
	        return rowList.FindAll(x => x.Combo3 == find);
        }
        
        public Row Find_Combo4(string find)
        {
	        return rowList.Find(x => x.Combo4 == find);
        }
        
        public List<Row> FindAll_Combo4(string find)
        {
	        return rowList.FindAll(x => x.Combo4 == find);
        }
        
        public Row Find_Combo5(string find)
        {
	        return rowList.Find(x => x.Combo5 == find);
        }
        
        public List<Row> FindAll_Combo5(string find)
        {
	        return rowList.FindAll(x => x.Combo5 == find);
        }

		public class Row
		{ 
			public string WeaponType; 
			public string Stance; 
			public string Combo1; 
			public string Combo2; 
			public string Combo3; 
			public string Combo4; 
			public string Combo5; 
			public Row()
			{
			}
		}
    }
}
