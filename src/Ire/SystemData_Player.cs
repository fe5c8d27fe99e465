/*
 * Defines serializable per-level player stat records and a CSV-backed player action table.
 * SystemData_Player wraps an array of SDataPlayer, with level, experience bounds, stat caps,
 * resistances and level ranges. SystemData_PlayerActionTable is filled by Load, which parses a CSV
 * string, skips grid row 0 and turns each later row into a Row before setting the loaded flag. The
 * lookup methods then scan that list in file order. Load must run before any lookup can return
 * rows, and each call replaces the earlier contents.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Ire
{
    [Serializable]
    public class SystemData_Player : SystemData_Base 
    {
        [SerializeField]
        public SDataPlayer[] data;
    }

    [Serializable]
    public class SDataPlayer
    {
        [SerializeField]
        public int Level;
        /// <summary>
        /// Start_Exp and End_Exp are 64-bit, so experience bounds may exceed the int range used by
        /// the other fields.
        /// </summary>
        [SerializeField]
        public long Start_Exp;
        [SerializeField]
        public long End_Exp;
        [SerializeField]
        public int Max_HP;
        [SerializeField]
        public int Max_ST;
        [SerializeField]
        public int Max_ST_Recover;
        [SerializeField]
        public int StunResist;
        [SerializeField]
        public int WeakResist;
        [SerializeField]
        public int PoisonResist;
        [SerializeField]
        public int ExplosionResist;
        [SerializeField]
        public int Force;
        [SerializeField]
        public int Stability;
        [SerializeField]
        public int DecStability;
        [SerializeField]
        public int RoomMinLevel;
        [SerializeField]
        public int RoomMaxLevel;
        [SerializeField]
        public int QuickMinLevel;
        [SerializeField]
        public int QuickMaxLevel;

        public void Clear()
        {
        }
    }
    
    [Serializable]
    public class SystemData_PlayerAction : SystemData_Action 
    {
    }
    
    public class SystemData_PlayerActionTable
    {
	    /// <summary>
	    /// One parsed CSV row with a fixed column order: cells 0–4 (Key through Type) stay text,
	    /// 5–11 (Angle through Stick) become integers, and 12–14 (NextAction through AffectName)
	    /// stay text.
	    /// </summary>
	    public class Row
	    {
		    public string Key;
		    public string Name;
		    public string ProjectileName;
		    public string Target;
		    public string Type;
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

	    /// <summary>
	    /// Set only after Load has added every row. If Load throws, the flag keeps whatever value
	    /// it had before.
	    /// </summary>
	    private bool		isLoaded;
	    /// <summary>
	    /// GetRowList hands this list out directly, so a caller who changes the returned list also
	    /// changes what the Find methods search.
	    /// </summary>
	    private List<Row>	rowList = new List<Row>();

	    public SystemData_PlayerActionTable()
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
		    // Clearing first makes Load replace rather than append, so loading the same text twice
		    // does not duplicate rows.
		    rowList.Clear();

		    string[][] grid = C2TPro.CsvParser.Parse(csv);
		    // Starts at 1 because grid row 0 is skipped as the header. A CSV with only that one
		    // row yields an empty table that still reports loaded.
		    for(int i = 1 ; i < grid.Length ; i++)
		    {		 
			    Row row = new Row();
		
			    // Each row must have at least 15 cells. A shorter row throws
			    // IndexOutOfRangeException partway through, leaving the rows already added in
			    // rowList.
			    row.Key = grid[i][0];
			    row.Name = grid[i][1];
			    row.ProjectileName = grid[i][2];
			    row.Target = grid[i][3];
			    row.Type = grid[i][4];
			    // Null or empty cells become 0, so a blank cell cannot be told apart from "0"
			    // afterwards. Non-numeric text throws FormatException, and values beyond int range
			    // throw OverflowException. For example, "45" gives 45 and "" gives 0.
			    row.Angle = string.IsNullOrEmpty(grid[i][5])? 0:System.Convert.ToInt32(grid[i][5]);
			    row.Distance = string.IsNullOrEmpty(grid[i][6])? 0:System.Convert.ToInt32(grid[i][6]);
			    row.Speed = string.IsNullOrEmpty(grid[i][7])? 0:System.Convert.ToInt32(grid[i][7]);
			    row.HoldTime = string.IsNullOrEmpty(grid[i][8])? 0:System.Convert.ToInt32(grid[i][8]);
			    row.NumDot = string.IsNullOrEmpty(grid[i][9])? 0:System.Convert.ToInt32(grid[i][9]);
			    row.Aim = string.IsNullOrEmpty(grid[i][10])? 0:System.Convert.ToInt32(grid[i][10]);
			    row.Stick = string.IsNullOrEmpty(grid[i][11])? 0:System.Convert.ToInt32(grid[i][11]);
			    row.NextAction = grid[i][12];
			    row.EffectName = grid[i][13];
			    row.AffectName = grid[i][14];

			    rowList.Add(row);
		    }

		    isLoaded = true;
	    }

	    public int NumRows()
	    {
		    return rowList.Count;
	    }

	    /// <summary>
	    /// An index at or beyond Count returns null; with 3 rows, GetAt(3) is null. A negative
	    /// index is not caught, so the List indexer throws ArgumentOutOfRangeException.
	    /// </summary>
	    public Row GetAt(int i)
	    {
		    if (rowList.Count <= i)
			    return null;
	 
		    return rowList[i];
	    }

	    /// <summary>
	    /// Each Find_ method returns the first row in file order whose field equals the argument,
	    /// or null if none does. String comparisons are ordinal and case-sensitive.
	    /// </summary>
	    public Row Find_Key(string find)
	    {
		    return rowList.Find(x => x.Key == find);
	    }

	    /// <summary>
	    /// Each FindAll_ method returns a new list of every match in file order. The list is empty,
	    /// not null, when nothing matches.
	    /// </summary>
	    public List<Row> FindAll_Key(string find)
	    {
		    return rowList.FindAll(x => x.Key == find);
	    }

	    public Row Find_Name(string find)
	    {
		    return rowList.Find(x => x.Name == find);
	    }

	    public List<Row> FindAll_Name(string find)
	    {
		    return rowList.FindAll(x => x.Name == find);
	    }

	    public Row Find_ProjectileName(string find)
	    {
		    return rowList.Find(x => x.ProjectileName == find);
	    }

	    public List<Row> FindAll_ProjectileName(string find)
	    {
		    return rowList.FindAll(x => x.ProjectileName == find);
	    }

	    public Row Find_Target(string find)
	    {
		    return rowList.Find(x => x.Target == find);
	    }

	    public List<Row> FindAll_Target(string find)
	    {
		    return rowList.FindAll(x => x.Target == find);
	    }

	    public Row Find_Type(string find)
	    {
		    return rowList.Find(x => x.Type == find);
	    }

	    public List<Row> FindAll_Type(string find)
	    {
		    return rowList.FindAll(x => x.Type == find);
	    }

	    /// <summary>
	    /// Numeric finders compare against the converted value, so Find_Angle(0) also matches rows
	    /// whose Angle cell was blank.
	    /// </summary>
	    public Row Find_Angle(int find)
	    {
		    return rowList.Find(x => x.Angle == find);
	    }

	    public List<Row> FindAll_Angle(int find)
	    {
		    return rowList.FindAll(x => x.Angle == find);
	    }

	    public Row Find_Distance(int find)
	    {
		    return rowList.Find(x => x.Distance == find);
	    }

	    public List<Row> FindAll_Distance(int find)
	    {
		    return rowList.FindAll(x => x.Distance == find);
	    }

	    public Row Find_Speed(int find)
	    {
		    return rowList.Find(x => x.Speed == find);
	    }

	    public List<Row> FindAll_Speed(int find)
	    {
		    return rowList.FindAll(x => x.Speed == find);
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

	    public Row Find_Aim(int find)
	    {
		    return rowList.Find(x => x.Aim == find);
	    }

	    public List<Row> FindAll_Aim(int find)
	    {
		    return rowList.FindAll(x => x.Aim == find);
	    }

	    public Row Find_Stick(int find)
	    {
		    return rowList.Find(x => x.Stick == find);
	    }

	    public List<Row> FindAll_Stick(int find)
	    {
		    return rowList.FindAll(x => x.Stick == find);
	    }

	    public Row Find_NextAction(string find)
	    {
		    return rowList.Find(x => x.NextAction == find);
	    }

	    public List<Row> FindAll_NextAction(string find)
	    {
		    return rowList.FindAll(x => x.NextAction == find);
	    }

	    public Row Find_EffectName(string find)
	    {
		    return rowList.Find(x => x.EffectName == find);
	    }

	    public List<Row> FindAll_EffectName(string find)
	    {
		    return rowList.FindAll(x => x.EffectName == find);
	    }

	    public Row Find_AffectName(string find)
	    {
		    return rowList.Find(x => x.AffectName == find);
	    }

	    public List<Row> FindAll_AffectName(string find)
	    {
		    return rowList.FindAll(x => x.AffectName == find);
	    }
    }
    
    [Serializable]
    public class SystemData_PlayerAffect : SystemData_Affect 
    {
    }
    
} //Ire namespace
