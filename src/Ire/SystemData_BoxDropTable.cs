/*
 * Loads box drop rows from CSV text and offers linear lookups on each column. Load clears the
 * list, skips the first parsed line as a header, and reads six columns: reward type as a string
 * and the rest as integers, with blank cells read as 0. Find_ methods give the first match or
 * null; FindAll_ methods give a new list of all matches.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using C2TPro;

namespace Ire
{
    public class SystemData_BoxDropTable
    {
        private bool isLoaded = false;
        private List<Row> rowList = new List<Row>();

        public SystemData_BoxDropTable()
        {
        }
        
        public bool IsLoaded()
        {
            return isLoaded;
        }

        public List<Row> GetRowList()
        {
            return rowList;
        }

        public void Load(string csv)
        {
	        rowList.Clear();

	        string[][] parsed = CsvParser.Parse(csv);
	        // Each data line needs at least six cells; non-numeric text makes Convert.ToInt32
	        // throw, which stops the load with isLoaded unchanged and rowList holding only the
	        // rows read so far.
	        for (int i = 1; i < parsed.Length; i++)
	        {
		        Row row = new Row();      
				row.BoxIndex = string.IsNullOrEmpty(parsed[i][0]) ? 0 : Convert.ToInt32(parsed[i][0]); 
				// RewardType stays the raw cell text, so Find_RewardType needs the exact spelling
				// used in the CSV.
				row.RewardType = parsed[i][1]; 
				row.RewardIndex = string.IsNullOrEmpty(parsed[i][2]) ? 0 : Convert.ToInt32(parsed[i][2]); 
				row.RewardAmount = string.IsNullOrEmpty(parsed[i][3]) ? 0 : Convert.ToInt32(parsed[i][3]); 
				row.ProbabilityStart = string.IsNullOrEmpty(parsed[i][4]) ? 0 : Convert.ToInt32(parsed[i][4]); 
				row.ProbabilityEnd = string.IsNullOrEmpty(parsed[i][5]) ? 0 : Convert.ToInt32(parsed[i][5]); 
		        rowList.Add(row);
	        }
	        isLoaded = true;
        }
        
        public int NumRows()
        {
	        return rowList.Count;
        }

        /// <summary>
        /// Null for i &gt;= NumRows(); a negative i reaches the list indexer and throws.
        /// </summary>
        public Row GetAt(int i)
        {
	        if (rowList.Count <= i)
		        return null;

	        return rowList[i];
        }
        
        /// <summary>
        /// First row in CSV order whose BoxIndex equals find; when a box has several reward lines,
        /// FindAll_BoxIndex returns them all in file order, so three lines with BoxIndex 5 give a
        /// list of three.
        /// </summary>
        public Row Find_BoxIndex(int find)
        {
	        return rowList.Find(x => x.BoxIndex == find);
        }
        
        public List<Row> FindAll_BoxIndex(int find)
        {
	        return rowList.FindAll(x => x.BoxIndex == find);
        }
        
        public Row Find_RewardType(string find)
        {
	        return rowList.Find(x => x.RewardType == find);
        }
        
        public List<Row> FindAll_RewardType(string find)
        {
	        return rowList.FindAll(x => x.RewardType == find);
        }
        
        public Row Find_RewardIndex(int find)
        {
	        return rowList.Find(x => x.RewardIndex == find);
        }
        
        public List<Row> FindAll_RewardIndex(int find)
        {
	        return rowList.FindAll(x => x.RewardIndex == find);
        }
        
        public Row Find_RewardAmount(int find)
        {
	        return rowList.Find(x => x.RewardAmount == find);
        }
        
        public List<Row> FindAll_RewardAmount(int find)
        {
	        return rowList.FindAll(x => x.RewardAmount == find);
        }
        
        public Row Find_ProbabilityStart(int find)
        {
	        return rowList.Find(x => x.ProbabilityStart == find);
        }
        
        public List<Row> FindAll_ProbabilityStart(int find)
        {
	        return rowList.FindAll(x => x.ProbabilityStart == find);
        }
        
        public Row Find_ProbabilityEnd(int find)
        {
	        return rowList.Find(x => x.ProbabilityEnd == find);
        }
        
        public List<Row> FindAll_ProbabilityEnd(int find)
        {
	        return rowList.FindAll(x => x.ProbabilityEnd == find);
        }

		public class Row
		{ 
			public int BoxIndex; 
			public string RewardType; 
			public int RewardIndex; 
			public int RewardAmount; 
			public int ProbabilityStart; 
			public int ProbabilityEnd; 
			public Row()
			{
			}
		}
    }
}
