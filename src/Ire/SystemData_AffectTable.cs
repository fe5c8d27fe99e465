/*
 * Turns CSV text into an in-memory list of Row records, one per data line, and answers lookups
 * over that list. Load must run before the other methods give anything useful. It empties the
 * list, parses the text with CsvParser.Parse and skips the first parsed line. It then maps columns
 * 0 to 22 into five string fields and eighteen integer fields. The Find_ methods return the first
 * row whose field equals the argument, or null, and the FindAll_ methods return every match in
 * list order; all of them hand back the same Row objects held in rowList, so a caller's edits are
 * seen by later lookups.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using C2TPro;

namespace Ire
{
    public class SystemData_AffectTable
    {
        /// <summary>
        /// Set only at the end of Load and never reset, so a later Load that throws partway leaves
        /// it true while rowList holds only the rows read before the failure.
        /// </summary>
        private bool isLoaded = false;
        /// <summary>
        /// Owned by this table; Load clears and refills this same instance, so a reference obtained
        /// from GetRowList keeps showing the current rows after a reload.
        /// </summary>
        private List<Row> rowList = new List<Row>();

        public SystemData_AffectTable()
        {
        }
        
        /// <summary>
        /// True once any Load has run to its end; a CSV holding only a header line still counts as
        /// loaded, with zero rows.
        /// </summary>
        public bool IsLoaded()
        {
            return isLoaded;
        }

        /// <summary>
        /// Returns the internal list itself, so adding or removing rows through it changes what
        /// NumRows, GetAt and every finder see.
        /// </summary>
        public List<Row> GetRowList()
        {
            return rowList;
        }

        /// <summary>
        /// Replaces the table contents with the rows of csv. A text of one header line and three
        /// data lines yields three rows. Each data line needs at least 23 cells, or the array index
        /// throws IndexOutOfRangeException partway through the load.
        /// </summary>
        public void Load(string csv)
        {
	        // Clearing first means a reload never appends copies of rows from an earlier load.
	        rowList.Clear();

	        string[][] parsed = CsvParser.Parse(csv);
	        // Starts at 1 so the header line at index 0 is never turned into a row.
	        for (int i = 1; i < parsed.Length; i++)
	        {
		        Row row = new Row();      
				// String cells are stored as parsed, with no trimming, so Find_Name only matches
				// the exact cell text.
				row.Name = parsed[i][0]; 
				row.Type = parsed[i][1]; 
				row.DestructionType = parsed[i][2]; 
				// An empty numeric cell becomes 0; other text goes through Convert.ToInt32, which
				// throws FormatException for text such as "1.5" and OverflowException past the
				// Int32 range, for example "3000000000".
				row.Fatal = string.IsNullOrEmpty(parsed[i][3]) ? 0 : Convert.ToInt32(parsed[i][3]); 
				row.AttackRate = string.IsNullOrEmpty(parsed[i][4]) ? 0 : Convert.ToInt32(parsed[i][4]); 
				row.ElementRate = string.IsNullOrEmpty(parsed[i][5]) ? 0 : Convert.ToInt32(parsed[i][5]); 
				row.AbnormalRate = string.IsNullOrEmpty(parsed[i][6]) ? 0 : Convert.ToInt32(parsed[i][6]); 
				row.DefenseRate = string.IsNullOrEmpty(parsed[i][7]) ? 0 : Convert.ToInt32(parsed[i][7]); 
				row.NormalAttackLevel = string.IsNullOrEmpty(parsed[i][8]) ? 0 : Convert.ToInt32(parsed[i][8]); 
				row.GuardAttackLevel = string.IsNullOrEmpty(parsed[i][9]) ? 0 : Convert.ToInt32(parsed[i][9]); 
				row.Force = string.IsNullOrEmpty(parsed[i][10]) ? 0 : Convert.ToInt32(parsed[i][10]); 
				// Rage has no Find_ or FindAll_ pair below; filter GetRowList to search on it.
				row.Rage = string.IsNullOrEmpty(parsed[i][11]) ? 0 : Convert.ToInt32(parsed[i][11]); 
				row.HitAniStep = string.IsNullOrEmpty(parsed[i][12]) ? 0 : Convert.ToInt32(parsed[i][12]); 
				row.PoisonRate = string.IsNullOrEmpty(parsed[i][13]) ? 0 : Convert.ToInt32(parsed[i][13]); 
				row.WeakRate = string.IsNullOrEmpty(parsed[i][14]) ? 0 : Convert.ToInt32(parsed[i][14]); 
				row.ExplosionRate = string.IsNullOrEmpty(parsed[i][15]) ? 0 : Convert.ToInt32(parsed[i][15]); 
				row.Defensible = string.IsNullOrEmpty(parsed[i][16]) ? 0 : Convert.ToInt32(parsed[i][16]); 
				row.Parryable = string.IsNullOrEmpty(parsed[i][17]) ? 0 : Convert.ToInt32(parsed[i][17]); 
				row.HoldTime = string.IsNullOrEmpty(parsed[i][18]) ? 0 : Convert.ToInt32(parsed[i][18]); 
				row.NumDot = string.IsNullOrEmpty(parsed[i][19]) ? 0 : Convert.ToInt32(parsed[i][19]); 
				row.OptimalDistance = string.IsNullOrEmpty(parsed[i][20]) ? 0 : Convert.ToInt32(parsed[i][20]); 
				row.EffectName = parsed[i][21]; 
				row.EffectDummyName = parsed[i][22]; 
		        rowList.Add(row);
	        }
	        // Reached only if every line converted; an exception above leaves the flag as it was.
	        isLoaded = true;
        }
        
        public int NumRows()
        {
	        return rowList.Count;
        }

        /// <summary>
        /// Returns null for an index at or past the end, so GetAt(NumRows()) is null; a negative
        /// index passes the check and makes the list indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public Row GetAt(int i)
        {
	        if (rowList.Count <= i)
		        return null;

	        return rowList[i];
        }
        
        /// <summary>
        /// Linear scan in list order, so with duplicate names the row from the earliest CSV line
        /// wins. The comparison is ordinal and case-sensitive, and a null argument matches only
        /// rows whose Name is null.
        /// </summary>
        public Row Find_Name(string find)
        {
	        return rowList.Find(x => x.Name == find);
        }
        
        /// <summary>
        /// Returns a new list that is empty rather than null when nothing matches.
        /// </summary>
        public List<Row> FindAll_Name(string find)
        {
	        return rowList.FindAll(x => x.Name == find);
        }
        
        public Row Find_Type(string find)
        {
	        return rowList.Find(x => x.Type == find);
        }
        
        public List<Row> FindAll_Type(string find)
        {
	        return rowList.FindAll(x => x.Type == find);
        }
        
        public Row Find_DestructionType(string find)
        {
	        return rowList.Find(x => x.DestructionType == find);
        }
        
        public List<Row> FindAll_DestructionType(string find)
        {
	        return rowList.FindAll(x => x.DestructionType == find);
        }
        
        /// <summary>
        /// Integer finders compare exactly; because blank cells were loaded as 0, searching for 0
        /// also matches rows whose cell was empty.
        /// </summary>
        public Row Find_Fatal(int find)
        {
	        return rowList.Find(x => x.Fatal == find);
        }
        
        public List<Row> FindAll_Fatal(int find)
        {
	        return rowList.FindAll(x => x.Fatal == find);
        }
        
        public Row Find_AttackRate(int find)
        {
	        return rowList.Find(x => x.AttackRate == find);
        }
        
        public List<Row> FindAll_AttackRate(int find)
        {
	        return rowList.FindAll(x => x.AttackRate == find);
        }
        
        public Row Find_ElementRate(int find)
        {
	        return rowList.Find(x => x.ElementRate == find);
        }
        
        public List<Row> FindAll_ElementRate(int find)
        {
	        return rowList.FindAll(x => x.ElementRate == find);
        }
        
        public Row Find_AbnormalRate(int find)
        {
	        return rowList.Find(x => x.AbnormalRate == find);
        }
        
        public List<Row> FindAll_AbnormalRate(int find)
        {
	        return rowList.FindAll(x => x.AbnormalRate == find);
        }
        
        public Row Find_DefenseRate(int find)
        {
	        return rowList.Find(x => x.DefenseRate == find);
        }
        
        public List<Row> FindAll_DefenseRate(int find)
        {
	        return rowList.FindAll(x => x.DefenseRate == find);
        }
        
        public Row Find_NormalAttackLevel(int find)
        {
	        return rowList.Find(x => x.NormalAttackLevel == find);
        }
        
        public List<Row> FindAll_NormalAttackLevel(int find)
        {
	        return rowList.FindAll(x => x.NormalAttackLevel == find);
        }
        
        public Row Find_GuardAttackLevel(int find)
        {
	        return rowList.Find(x => x.GuardAttackLevel == find);
        }
        
        public List<Row> FindAll_GuardAttackLevel(int find)
        {
	        return rowList.FindAll(x => x.GuardAttackLevel == find);
        }
        
        public Row Find_Force(int find)
        {
	        return rowList.Find(x => x.Force == find);
        }
        
        public List<Row> FindAll_Force(int find)
        {
	        return rowList.FindAll(x => x.Force == find);
        }
        
        public Row Find_HitAniStep(int find)
        {
	        return rowList.Find(x => x.HitAniStep == find);
        }
        
        public List<Row> FindAll_HitAniStep(int find)
        {
	        return rowList.FindAll(x => x.HitAniStep == find);
        }
        
        public Row Find_PoisonRate(int find)
        {
	        return rowList.Find(x => x.PoisonRate == find);
        }
        
        public List<Row> FindAll_PoisonRate(int find)
        {
	        return rowList.FindAll(x => x.PoisonRate == find);
        }
        
        public Row Find_WeakRate(int find)
        {
	        return rowList.Find(x => x.WeakRate == find);
        }
        
        public List<Row> FindAll_WeakRate(int find)
        {
	        return rowList.FindAll(x => x.WeakRate == find);
        }
        
        public Row Find_ExplosionRate(int find)
        {
	        return rowList.Find(x => x.ExplosionRate == find);
        }
        
        public List<Row> FindAll_ExplosionRate(int find)
        {
	        return rowList.FindAll(x => x.ExplosionRate == find);
        }
        
        public Row Find_Defensible(int find)
        {
	        return rowList.Find(x => x.Defensible == find);
        }
        
        public List<Row> FindAll_Defensible(int find)
        {
	        return rowList.FindAll(x => x.Defensible == find);
        }
        
        public Row Find_Parryable(int find)
        {
	        return rowList.Find(x => x.Parryable == find);
        }
        
        public List<Row> FindAll_Parryable(int find)
        {
	        return rowList.FindAll(x => x.Parryable == find);
        }
        
        public Row Find_HoldTime(int find)
        {
	        return rowList.Find(x => x.HoldTime == find);
        }
        
        public List<Row> FindAll_HoldTime(int find)
        {
	        return rowList.FindAll(x => x.HoldTime == find);
        }
        
        public Row Find_NumDot(int find)
        {
	        return rowList.Find(x => x.NumDot == find);
        }
        
        public List<Row> FindAll_NumDot(int find)
        {
	        return rowList.FindAll(x => x.NumDot == find);
        }
        
        public Row Find_OptimalDistance(int find)
        {
	        return rowList.Find(x => x.OptimalDistance == find);
        }
        
        public List<Row> FindAll_OptimalDistance(int find)
        {
	        return rowList.FindAll(x => x.OptimalDistance == find);
        }
        
        public Row Find_EffectName(string find)
        {
	        return rowList.Find(x => x.EffectName == find);
        }
        
        public List<Row> FindAll_EffectName(string find)
        {
	        return rowList.FindAll(x => x.EffectName == find);
        }
        
        public Row Find_EffectDummyName(string find)
        {
	        return rowList.Find(x => x.EffectDummyName == find);
        }
        
        public List<Row> FindAll_EffectDummyName(string find)
        {
	        return rowList.FindAll(x => x.EffectDummyName == find);
        }

		/// <summary>
		/// One CSV data line, with public mutable fields declared in the same order as columns 0 to
		/// 22 read by Load.
		/// </summary>
		public class Row
		{ 
			public string Name; 
			public string Type; 
			public string DestructionType; 
			public int Fatal; 
			public int AttackRate; 
			public int ElementRate; 
			public int AbnormalRate; 
			public int DefenseRate; 
			public int NormalAttackLevel; 
			public int GuardAttackLevel; 
			public int Force; 
			public int Rage; 
			public int HitAniStep; 
			public int PoisonRate; 
			public int WeakRate; 
			public int ExplosionRate; 
			public int Defensible; 
			public int Parryable; 
			public int HoldTime; 
			public int NumDot; 
			public int OptimalDistance; 
			public string EffectName; 
			public string EffectDummyName; 
			public Row()
			{
			}
		}
    }
}
