/*
 * Defines two separate paths for random-skill data: serializable records held in an array for
 * Unity serialization, and a table built from CSV text. SystemData_RandomSkillTable.Load parses
 * the text with C2TPro.CsvParser, skips the first grid row as a header and reads four integer
 * columns by position into Row objects. The lookup methods then search that row list linearly, and
 * nothing links the table rows to the SDataRandomSkill records.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Ire;
using C2TPro;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

namespace Ire
{
	[System.Serializable]
	public class SystemData_RandomSkill : SystemData_Base
	{
		[SerializeField] public SDataRandomSkill[] data;
	}

	[System.Serializable]
	public class SDataRandomSkill
	{
		[SerializeField] public int Index;
		[SerializeField] public SkillType Type;
		[SerializeField] public int MinSkillPoint;
		[SerializeField] public int MaxSkillPoint;
		
		public SDataRandomSkill ()
		{
		}
		
		public void Clear()
		{
		}
	}

	public class SystemData_RandomSkillTable
	{
		private bool isLoaded = false;
		private List<Row> rowList = new List<Row>();
		
		public SystemData_RandomSkillTable()
		{
		}
		
		public bool IsLoaded()
		{
			return this.isLoaded;
		}
		
		/// <summary>
		/// Returns the live list rather than a copy, so caller edits change the table, and a later
		/// Load clears the same list that callers still hold.
		/// </summary>
		public List<Row> GetRowList()
		{
			return this.rowList;
		}
		
		/// <summary>
		/// Replaces any earlier rows, since the list is cleared first. A CSV containing only a
		/// header line leaves the table empty but still marks it loaded.
		/// </summary>
		public void Load(string csv) 
		{
			this.rowList.Clear();
			
			string[][] grid = C2TPro.CsvParser.Parse(csv);
			for(int i = 1 ; i < grid.Length ; i++)
			{
				Row row = new Row();
				
				int index = 0;
				// Columns are read by position: 0 Index, 1 SkillIndex, 2 MinSkillPoint, 3
				// MaxSkillPoint. A blank cell becomes 0. Non-numeric text makes Convert.ToInt32
				// throw; a line with fewer than four cells throws when the missing index is read.
				// Either way the rows added so far stay in the list and isLoaded keeps its
				// previous value.
				row.Index = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
				index++;
				row.SkillIndex = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
				index++;
				row.MinSkillPoint = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
				index++;
				row.MaxSkillPoint = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
				
				this.rowList.Add(row);
			}
			
			this.isLoaded = true;
		}
		
		public int NumRows()
		{
			return this.rowList.Count;
		}
		
		/// <summary>
		/// Returns null only past the end of the list; a negative i still reaches the list indexer,
		/// which throws.
		/// </summary>
		public Row GetAt(int i)
		{
			if (this.rowList.Count <= i){
				return null;
			}
			return this.rowList[i];
		}
		
		/// <summary>
		/// Each Find_ method returns the first row in CSV order whose column equals the value, or
		/// null if none does. Each FindAll_ method returns a new list of every match, which is
		/// empty when nothing matches.
		/// </summary>
		public Row Find_Index(int find) 
		{
			return rowList.Find(x => x.Index == find);
		}
		
		public List<Row> FindAll_Index(int find) 
		{
			return rowList.FindAll(x => x.Index == find);
		}
		
		public Row Find_SkillIndex(int find) 
		{
			return rowList.Find(x => x.SkillIndex == find);
		}
		
		public List<Row> FindAll_SkillIndex(int find) 
		{
			return rowList.FindAll(x => x.SkillIndex == find);
		}
		
		public Row Find_MinSkillPoint(int find) 
		{
			return rowList.Find(x => x.MinSkillPoint == find);
		}
		
		public List<Row> FindAll_MinSkillPoint(int find) 
		{
			return rowList.FindAll(x => x.MinSkillPoint == find);
		}
		
		public Row Find_MaxSkillPoint(int find) 
		{
			return rowList.Find(x => x.MaxSkillPoint == find);
		}
		
		public List<Row> FindAll_MaxSkillPoint(int find) 
		{
			return rowList.FindAll(x => x.MaxSkillPoint == find);
		}
		
		public class Row
		{
			public int Index;
			public int SkillIndex;
			public int MinSkillPoint;
			public int MaxSkillPoint;
		}
	}
}
