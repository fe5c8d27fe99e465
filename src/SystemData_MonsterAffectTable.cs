/*
 * Parses CSV text into a list of Row objects and answers lookups over it by linear scans. Load
 * must run before any lookup can match, since the list starts empty. Load empties the list, skips
 * the first grid row, converts columns 3 to 20 to integers, and marks the table loaded only after
 * every row has been added. Each Find_ method returns the first row in load order whose field
 * equals the argument, or null, and each FindAll_ method returns a new list of all matches, empty
 * when none match.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using C2TPro;

//******************************************************
/// <summary>
/// Table of monster affect rows loaded from a CSV file.
/// Each CSV line after the header becomes a row whose values are stored in strongly-typed fields for lookup.
/// </summary>
public class SystemData_MonsterAffectTable
{
    // keeps track of whether or not this table has been loaded
    bool isLoaded = false;

    // loaded rows
    private List<Row> rowList = new List<Row>();
    // row
    public class Row
    {
		/// <summary>
		/// Fields map, in declaration order, to CSV columns 0 through 22, so every data row needs
		/// at least 23 cells or Load throws an index error.
		/// </summary>
		public string Name;
		public string Type;
		public string DestructionType;
		/// <summary>
		/// Integer fields read columns 3 to 20; an empty cell is stored as 0, so a stored 0 cannot
		/// tell an empty cell from a written zero.
		/// </summary>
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
		/// <summary>
		/// The last two string columns, 21 and 22, are copied as text with no conversion, like the
		/// first three.
		/// </summary>
		public string EffectName;
		public string EffectDummyName;
    }
    /// <summary>
    /// Set only at the end of a Load that finishes; a Load that throws leaves this at its earlier
    /// value.
    /// </summary>
    public bool IsLoaded() { return isLoaded; }
    /// <summary>
    /// Returns the live internal list rather than a copy, so a caller's changes alter the table,
    /// and the next Load clears what the caller holds.
    /// </summary>
    public List<Row> GetRowList() { return rowList; }

    public void Load(string csv)
    {
        // Clearing first makes Load replace the table instead of appending. If a later row throws,
        // the list keeps only the rows added before it.
        rowList.Clear();

        // The grid is indexed as grid[row][column]; row 0 is treated as the header.
        string[][] grid = C2TPro.CsvParser.Parse(csv);

        // Starting at 1 skips the header, so a grid with zero or one rows yields an empty table
        // that is still marked loaded.
        for(int i = 1; i < grid.Length; i++)
        {
            Row row = new Row();
			row.Name = grid[i][0];
			row.Type = grid[i][1];
			row.DestructionType = grid[i][2];
			// For example, a cell "12" becomes 12 and an empty cell becomes 0. Non-numeric text
			// throws FormatException, and a value outside the int range throws OverflowException,
			// which aborts the whole Load.
			row.Fatal = string.IsNullOrEmpty(grid[i][3]) ? 0 : System.Convert.ToInt32(grid[i][3]);
			row.AttackRate = string.IsNullOrEmpty(grid[i][4]) ? 0 : System.Convert.ToInt32(grid[i][4]);
			row.ElementRate = string.IsNullOrEmpty(grid[i][5]) ? 0 : System.Convert.ToInt32(grid[i][5]);
			row.AbnormalRate = string.IsNullOrEmpty(grid[i][6]) ? 0 : System.Convert.ToInt32(grid[i][6]);
			row.DefenseRate = string.IsNullOrEmpty(grid[i][7]) ? 0 : System.Convert.ToInt32(grid[i][7]);
			row.NormalAttackLevel = string.IsNullOrEmpty(grid[i][8]) ? 0 : System.Convert.ToInt32(grid[i][8]);
			row.GuardAttackLevel = string.IsNullOrEmpty(grid[i][9]) ? 0 : System.Convert.ToInt32(grid[i][9]);
			row.Force = string.IsNullOrEmpty(grid[i][10]) ? 0 : System.Convert.ToInt32(grid[i][10]);
			row.Rage = string.IsNullOrEmpty(grid[i][11]) ? 0 : System.Convert.ToInt32(grid[i][11]);
			row.HitAniStep = string.IsNullOrEmpty(grid[i][12]) ? 0 : System.Convert.ToInt32(grid[i][12]);
			row.PoisonRate = string.IsNullOrEmpty(grid[i][13]) ? 0 : System.Convert.ToInt32(grid[i][13]);
			row.WeakRate = string.IsNullOrEmpty(grid[i][14]) ? 0 : System.Convert.ToInt32(grid[i][14]);
			row.ExplosionRate = string.IsNullOrEmpty(grid[i][15]) ? 0 : System.Convert.ToInt32(grid[i][15]);
			row.Defensible = string.IsNullOrEmpty(grid[i][16]) ? 0 : System.Convert.ToInt32(grid[i][16]);
			row.Parryable = string.IsNullOrEmpty(grid[i][17]) ? 0 : System.Convert.ToInt32(grid[i][17]);
			row.HoldTime = string.IsNullOrEmpty(grid[i][18]) ? 0 : System.Convert.ToInt32(grid[i][18]);
			row.NumDot = string.IsNullOrEmpty(grid[i][19]) ? 0 : System.Convert.ToInt32(grid[i][19]);
			row.OptimalDistance = string.IsNullOrEmpty(grid[i][20]) ? 0 : System.Convert.ToInt32(grid[i][20]);
			row.EffectName = grid[i][21];
			row.EffectDummyName = grid[i][22];

			// add loaded row to table
            rowList.Add(row);
        }

        // Reached only when every data row converted without an exception.
        isLoaded = true;
    }
	
    public int NumRows()
    {
        // Counts data rows only, since the header was never added.
        return rowList.Count;
    }
	
    public Row GetAt(int i)
    {
        // An index at or past the end returns null; with 3 rows, GetAt(3) gives null. A negative
        // index is not caught here and makes the list indexer throw.
        if(rowList.Count <= i) return null;
        return rowList[i];
    }

    // find name
    public Row Find_Name(string find)
    {
        // List.Find scans in load order and returns the first match or null. The string ==
        // compares ordinally and is case-sensitive, so "Fire" does not match "fire".
        return rowList.Find(x => x.Name == find);
    }
    /// <summary>
    /// Always returns a new list, never null, so callers can test Count to detect no matches.
    /// </summary>
    public List<Row> FindAll_Name(string find)
    {
        return rowList.FindAll(x => x.Name == find);
    }
    // find type
    public Row Find_Type(string find)
    {
        return rowList.Find(x => x.Type == find);
    }
    public List<Row> FindAll_Type(string find)
    {
        return rowList.FindAll(x => x.Type == find);
    }
    // find destructionType
    public Row Find_DestructionType(string find)
    {
        return rowList.Find(x => x.DestructionType == find);
    }
    public List<Row> FindAll_DestructionType(string find)
    {
        return rowList.FindAll(x => x.DestructionType == find);
    }
    // find fatal
    public Row Find_Fatal(int find)
    {
        // Because empty cells were loaded as 0, Find_Fatal(0) also returns rows whose Fatal cell
        // was blank.
        return rowList.Find(x => x.Fatal == find);
    }
    public List<Row> FindAll_Fatal(int find)
    {
        // The integer FindAll_ lookups work the same way as the string ones, with exact equality
        // and an empty list when nothing matches.
        return rowList.FindAll(x => x.Fatal == find);
    }
    // find attackRate
    public Row Find_AttackRate(int find)
    {
        return rowList.Find(x => x.AttackRate == find);
    }
    public List<Row> FindAll_AttackRate(int find)
    {
        return rowList.FindAll(x => x.AttackRate == find);
    }
    // find elementRate
    public Row Find_ElementRate(int find)
    {
        return rowList.Find(x => x.ElementRate == find);
    }
    public List<Row> FindAll_ElementRate(int find)
    {
        return rowList.FindAll(x => x.ElementRate == find);
    }
    // find abnormalRate
    public Row Find_AbnormalRate(int find)
    {
        return rowList.Find(x => x.AbnormalRate == find);
    }
    public List<Row> FindAll_AbnormalRate(int find)
    {
        return rowList.FindAll(x => x.AbnormalRate == find);
    }
    // find defenseRate
    public Row Find_DefenseRate(int find)
    {
        return rowList.Find(x => x.DefenseRate == find);
    }
    public List<Row> FindAll_DefenseRate(int find)
    {
        return rowList.FindAll(x => x.DefenseRate == find);
    }
    // find normalAttackLevel
    public Row Find_NormalAttackLevel(int find)
    {
        return rowList.Find(x => x.NormalAttackLevel == find);
    }
    public List<Row> FindAll_NormalAttackLevel(int find)
    {
        return rowList.FindAll(x => x.NormalAttackLevel == find);
    }
    // find guardAttackLevel
    public Row Find_GuardAttackLevel(int find)
    {
        return rowList.Find(x => x.GuardAttackLevel == find);
    }
    public List<Row> FindAll_GuardAttackLevel(int find)
    {
        return rowList.FindAll(x => x.GuardAttackLevel == find);
    }
    // find force
    public Row Find_Force(int find)
    {
        return rowList.Find(x => x.Force == find);
    }
    public List<Row> FindAll_Force(int find)
    {
        return rowList.FindAll(x => x.Force == find);
    }
    // find rage
    public Row Find_Rage(int find)
    {
        return rowList.Find(x => x.Rage == find);
    }
    public List<Row> FindAll_Rage(int find)
    {
        return rowList.FindAll(x => x.Rage == find);
    }
    // find hitAniStep
    public Row Find_HitAniStep(int find)
    {
        return rowList.Find(x => x.HitAniStep == find);
    }
    public List<Row> FindAll_HitAniStep(int find)
    {
        return rowList.FindAll(x => x.HitAniStep == find);
    }
    // find poisonRate
    public Row Find_PoisonRate(int find)
    {
        return rowList.Find(x => x.PoisonRate == find);
    }
    public List<Row> FindAll_PoisonRate(int find)
    {
        return rowList.FindAll(x => x.PoisonRate == find);
    }
    // find weakRate
    public Row Find_WeakRate(int find)
    {
        return rowList.Find(x => x.WeakRate == find);
    }
    public List<Row> FindAll_WeakRate(int find)
    {
        return rowList.FindAll(x => x.WeakRate == find);
    }
    // find explosionRate
    public Row Find_ExplosionRate(int find)
    {
        return rowList.Find(x => x.ExplosionRate == find);
    }
    public List<Row> FindAll_ExplosionRate(int find)
    {
        return rowList.FindAll(x => x.ExplosionRate == find);
    }
    // find defensible
    public Row Find_Defensible(int find)
    {
        return rowList.Find(x => x.Defensible == find);
    }
    public List<Row> FindAll_Defensible(int find)
    {
        return rowList.FindAll(x => x.Defensible == find);
    }
    // find parryable
    public Row Find_Parryable(int find)
    {
        return rowList.Find(x => x.Parryable == find);
    }
    public List<Row> FindAll_Parryable(int find)
    {
        return rowList.FindAll(x => x.Parryable == find);
    }
    // find holdTime
    public Row Find_HoldTime(int find)
    {
        return rowList.Find(x => x.HoldTime == find);
    }
    public List<Row> FindAll_HoldTime(int find)
    {
        return rowList.FindAll(x => x.HoldTime == find);
    }
    // find numDot
    public Row Find_NumDot(int find)
    {
        return rowList.Find(x => x.NumDot == find);
    }
    public List<Row> FindAll_NumDot(int find)
    {
        return rowList.FindAll(x => x.NumDot == find);
    }
    // find optimalDistance
    public Row Find_OptimalDistance(int find)
    {
        // Each lookup scans the whole list, so the cost grows linearly with the row count.
        return rowList.Find(x => x.OptimalDistance == find);
    }
    public List<Row> FindAll_OptimalDistance(int find)
    {
        return rowList.FindAll(x => x.OptimalDistance == find);
    }
    // find effectName
    public Row Find_EffectName(string find)
    {
        return rowList.Find(x => x.EffectName == find);
    }
    public List<Row> FindAll_EffectName(string find)
    {
        return rowList.FindAll(x => x.EffectName == find);
    }
    // find effectDummyName
    public Row Find_EffectDummyName(string find)
    {
        // Matches the text from column 22 exactly as parsed, with no trimming done here.
        return rowList.Find(x => x.EffectDummyName == find);
    }
    public List<Row> FindAll_EffectDummyName(string find)
    {
        // When several rows share an effect dummy name, this returns them all in load order, while
        // Find_EffectDummyName returns only the first.
        return rowList.FindAll(x => x.EffectDummyName == find);
    }
}
