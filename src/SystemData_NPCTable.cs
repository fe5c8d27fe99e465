/*
 * Loads NPC definitions from CSV text into an in-memory list and offers a linear lookup for each
 * column. Load parses the text, skips grid row 0, converts fifteen of the seventeen columns to
 * integers and keeps Name and BuffType as text, then sets the loaded flag. Each lookup scans
 * rowList in file order. Find methods return the first match or null, and FindAll methods return a
 * new list that may be empty.
 */
using System.Collections.Generic;
using UnityEngine;

using System;

public class SystemData_NPCTable
{
	/// <summary>
	/// Column order: 0 Index, 1 Name, 2 Level, 3–6 drop indices and loop counts, 7–15 equipment
	/// slots, 16 BuffType.
	/// </summary>
	public class Row
	{
		public int Index;
		public string Name;
		public int Level;
		public int BoxDropIndex;
		public int DropLoopCount;
		public int BonusDropIndex;
		public int BonusDropLoopCount;
		public int Weapon;
		public int Head;
		public int Upper;
		public int Lower;
		public int Gloves;
		public int Boots;
		public int Ring;
		public int Necklace;
		public int Bracelet;
		public string BuffType;
	}

	/// <summary>
	/// Becomes true only after Load finishes every row. An exception during Load leaves it at its
	/// earlier value.
	/// </summary>
	private bool		isLoaded;
	/// <summary>
	/// Returned live by GetRowList, so changes made through that reference affect every later
	/// lookup.
	/// </summary>
	private List<Row>	rowList = new List<Row>();

	public SystemData_NPCTable()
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
		// Load replaces the previous contents instead of appending, so repeated loads do not
		// duplicate NPCs.
		rowList.Clear();

		string[][] grid = C2TPro.CsvParser.Parse(csv);
		// Row 0 of the grid is skipped as the header; a one-row CSV produces an empty but loaded
		// table.
		for(int i = 1 ; i < grid.Length ; i++)
		{		 
			Row row = new Row();
		
			// Null or empty cells load as 0, while non-numeric text throws FormatException. For
			// example, "7" becomes 7 and "" becomes 0, so a blank Index is indistinguishable from
			// index 0.
			row.Index = string.IsNullOrEmpty(grid[i][0])? 0:System.Convert.ToInt32(grid[i][0]);
			row.Name = grid[i][1];
			row.Level = string.IsNullOrEmpty(grid[i][2])? 0:System.Convert.ToInt32(grid[i][2]);
			row.BoxDropIndex = string.IsNullOrEmpty(grid[i][3])? 0:System.Convert.ToInt32(grid[i][3]);
			row.DropLoopCount = string.IsNullOrEmpty(grid[i][4])? 0:System.Convert.ToInt32(grid[i][4]);
			row.BonusDropIndex = string.IsNullOrEmpty(grid[i][5])? 0:System.Convert.ToInt32(grid[i][5]);
			row.BonusDropLoopCount = string.IsNullOrEmpty(grid[i][6])? 0:System.Convert.ToInt32(grid[i][6]);
			row.Weapon = string.IsNullOrEmpty(grid[i][7])? 0:System.Convert.ToInt32(grid[i][7]);
			row.Head = string.IsNullOrEmpty(grid[i][8])? 0:System.Convert.ToInt32(grid[i][8]);
			row.Upper = string.IsNullOrEmpty(grid[i][9])? 0:System.Convert.ToInt32(grid[i][9]);
			row.Lower = string.IsNullOrEmpty(grid[i][10])? 0:System.Convert.ToInt32(grid[i][10]);
			row.Gloves = string.IsNullOrEmpty(grid[i][11])? 0:System.Convert.ToInt32(grid[i][11]);
			row.Boots = string.IsNullOrEmpty(grid[i][12])? 0:System.Convert.ToInt32(grid[i][12]);
			row.Ring = string.IsNullOrEmpty(grid[i][13])? 0:System.Convert.ToInt32(grid[i][13]);
			row.Necklace = string.IsNullOrEmpty(grid[i][14])? 0:System.Convert.ToInt32(grid[i][14]);
			row.Bracelet = string.IsNullOrEmpty(grid[i][15])? 0:System.Convert.ToInt32(grid[i][15]);
			// Every row needs at least 17 cells. A shorter row throws at the first missing index,
			// leaving the rows added so far in rowList.
			row.BuffType = grid[i][16];

			rowList.Add(row);
		}

		isLoaded = true;
	}

	public int NumRows()
	{
		return rowList.Count;
	}

	/// <summary>
	/// Returns null for any index at or beyond Count; with 5 rows, GetAt(5) is null. A negative
	/// index reaches the List indexer and throws.
	/// </summary>
	public Row GetAt(int i)
	{
		if (rowList.Count <= i)
			return null;
	 
		return rowList[i];
	}

	/// <summary>
	/// Load does not check Index for uniqueness, so this returns the first row with that value, and
	/// FindAll_Index exposes any duplicates.
	/// </summary>
	public Row Find_Index(int find)
	{
		return rowList.Find(x => x.Index == find);
	}

	public List<Row> FindAll_Index(int find)
	{
		return rowList.FindAll(x => x.Index == find);
	}

	public Row Find_Name(string find)
	{
		return rowList.Find(x => x.Name == find);
	}

	public List<Row> FindAll_Name(string find)
	{
		return rowList.FindAll(x => x.Name == find);
	}

	public Row Find_Level(int find)
	{
		return rowList.Find(x => x.Level == find);
	}

	public List<Row> FindAll_Level(int find)
	{
		return rowList.FindAll(x => x.Level == find);
	}

	public Row Find_BoxDropIndex(int find)
	{
		return rowList.Find(x => x.BoxDropIndex == find);
	}

	public List<Row> FindAll_BoxDropIndex(int find)
	{
		return rowList.FindAll(x => x.BoxDropIndex == find);
	}

	public Row Find_DropLoopCount(int find)
	{
		return rowList.Find(x => x.DropLoopCount == find);
	}

	public List<Row> FindAll_DropLoopCount(int find)
	{
		return rowList.FindAll(x => x.DropLoopCount == find);
	}

	public Row Find_BonusDropIndex(int find)
	{
		return rowList.Find(x => x.BonusDropIndex == find);
	}

	public List<Row> FindAll_BonusDropIndex(int find)
	{
		return rowList.FindAll(x => x.BonusDropIndex == find);
	}

	public Row Find_BonusDropLoopCount(int find)
	{
		return rowList.Find(x => x.BonusDropLoopCount == find);
	}

	public List<Row> FindAll_BonusDropLoopCount(int find)
	{
		return rowList.FindAll(x => x.BonusDropLoopCount == find);
	}

	/// <summary>
	/// Equipment values are compared as loaded integers. Blank cells load as 0, so Find_Weapon(0)
	/// also matches NPCs whose Weapon cell was empty.
	/// </summary>
	public Row Find_Weapon(int find)
	{
		return rowList.Find(x => x.Weapon == find);
	}

	public List<Row> FindAll_Weapon(int find)
	{
		return rowList.FindAll(x => x.Weapon == find);
	}

	public Row Find_Head(int find)
	{
		return rowList.Find(x => x.Head == find);
	}

	public List<Row> FindAll_Head(int find)
	{
		return rowList.FindAll(x => x.Head == find);
	}

	public Row Find_Upper(int find)
	{
		return rowList.Find(x => x.Upper == find);
	}

	public List<Row> FindAll_Upper(int find)
	{
		return rowList.FindAll(x => x.Upper == find);
	}

	public Row Find_Lower(int find)
	{
		return rowList.Find(x => x.Lower == find);
	}

	public List<Row> FindAll_Lower(int find)
	{
		return rowList.FindAll(x => x.Lower == find);
	}

	public Row Find_Gloves(int find)
	{
		return rowList.Find(x => x.Gloves == find);
	}

	public List<Row> FindAll_Gloves(int find)
	{
		return rowList.FindAll(x => x.Gloves == find);
	}

	public Row Find_Boots(int find)
	{
		return rowList.Find(x => x.Boots == find);
	}

	public List<Row> FindAll_Boots(int find)
	{
		return rowList.FindAll(x => x.Boots == find);
	}

	public Row Find_Ring(int find)
	{
		return rowList.Find(x => x.Ring == find);
	}

	public List<Row> FindAll_Ring(int find)
	{
		return rowList.FindAll(x => x.Ring == find);
	}

	public Row Find_Necklace(int find)
	{
		return rowList.Find(x => x.Necklace == find);
	}

	public List<Row> FindAll_Necklace(int find)
	{
		return rowList.FindAll(x => x.Necklace == find);
	}

	public Row Find_Bracelet(int find)
	{
		return rowList.Find(x => x.Bracelet == find);
	}

	public List<Row> FindAll_Bracelet(int find)
	{
		return rowList.FindAll(x => x.Bracelet == find);
	}

	/// <summary>
	/// BuffType is matched as raw text, ordinal and case-sensitive, with no conversion to a skill
	/// type.
	/// </summary>
	public Row Find_BuffType(string find)
	{
		return rowList.Find(x => x.BuffType == find);
	}

	public List<Row> FindAll_BuffType(string find)
	{
		return rowList.FindAll(x => x.BuffType == find);
	}
}
