/*
 * Loads quest definitions from CSV text into Row objects and looks them up by any column. Load
 * clears the list, parses the text with C2TPro.CsvParser, skips the header line and reads 35 cells
 * per line by fixed position. The 21 numeric columns are converted to int, with blanks becoming 0,
 * and the 14 text columns are kept as cell text. The Find_ and FindAll_ pairs scan the list in
 * load order, so results reflect whatever the last Load left in it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Ire;

public class SystemData_QuestTable
{
	/// <summary>
	/// Set only when a Load runs to the end and never reset. After a later Load throws, it stays
	/// true while rowList holds only the rows read before the failure.
	/// </summary>
	private bool isLoaded = false;
	/// <summary>
	/// The same list instance for the table's whole lifetime; Load empties it in place instead of
	/// replacing it.
	/// </summary>
	private List<Row> rowList = new List<Row>();
	
	public SystemData_QuestTable()
	{
	}
	
	public bool IsLoaded()
	{
		return this.isLoaded;
	}
	
	/// <summary>
	/// Returns the stored list itself, so changes made by callers alter the table.
	/// </summary>
	public List<Row> GetRowList()
	{
		return this.rowList;
	}
	
	public void Load(string csv) 
	{
		this.rowList.Clear();
		
		string[][] grid = C2TPro.CsvParser.Parse(csv);
		// Starts at 1 because grid row 0 is treated as the header.
		for(int i = 1 ; i < grid.Length ; i++)
		{
			Row row = new Row();
			
			// The column number equals the value of index when it is read, for example Gold at 9
			// and Scene at 15. Adding or moving a CSV column means reordering these reads to
			// match.
			int index = 0;
			// Numeric cells: a blank cell gives 0, text that is not an integer makes
			// Convert.ToInt32 throw FormatException, and a value beyond int range throws
			// OverflowException.
			row.Index = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			// Text columns are stored without conversion or trimming.
			row.Name = grid[i][index];
			index++;
			row.QuestLevel = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.QuestType = grid[i][index];
			index++;
			row.PlayLevel = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.PrevIndex = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.PrevLevel = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.LimitTime = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.EXP = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.Gold = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.RewardItemTable = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.RewardItemCount = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.RecoveryPotion = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.RevivePotion = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.ReviveLimit = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.Scene = grid[i][index];
			index++;
			row.Act = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.AddFriend = grid[i][index];
			index++;
			row.Expedition = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.EventFlow = grid[i][index];
			index++;
			row.SectionImage = grid[i][index];
			index++;
			row.Narator = grid[i][index];
			index++;
			row.HuntedName = grid[i][index];
			index++;
			row.Monsters = grid[i][index];
			index++;
			row.RecommendLevel = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.RecommendAttack = grid[i][index];
			index++;
			row.RecommendDefense = grid[i][index];
			index++;
			// The three SubQuest columns sit at positions 27 to 29, and each becomes 0 when its
			// cell is blank.
			row.SubQuest1 = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.SubQuest2 = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.SubQuest3 = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			row.DropItems = grid[i][index];
			index++;
			row.CorruptBuff = grid[i][index];
			index++;
			row.CompanionBuff = grid[i][index];
			index++;
			row.FirstClearReward = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			index++;
			// The last read is at position 34, so every data line needs at least 35 cells, or
			// indexing grid[i] throws part way through the row.
			row.EnableAutoFight = (string.IsNullOrEmpty(grid[i][index]))?0:Convert.ToInt32(grid[i][index]);
			
			this.rowList.Add(row);
		}
		
		this.isLoaded = true;
	}
	
	/// <summary>
	/// Counts data rows only; the header line is never stored.
	/// </summary>
	public int NumRows()
	{
		return this.rowList.Count;
	}
	
	/// <summary>
	/// Returns null for an index past the end, while a negative index still throws from the list
	/// indexer.
	/// </summary>
	public Row GetAt(int i)
	{
		if (this.rowList.Count <= i){
			return null;
		}
		return this.rowList[i];
	}
	
	/// <summary>
	/// When several rows share an Index, only the first in CSV order is returned; FindAll_Index
	/// returns all of them.
	/// </summary>
	public Row Find_Index(int find) 
	{
		return rowList.Find(x => x.Index == find);
	}
	
	/// <summary>
	/// Returns a new list each call, which is empty when no row matches.
	/// </summary>
	public List<Row> FindAll_Index(int find) 
	{
		return rowList.FindAll(x => x.Index == find);
	}
	
	/// <summary>
	/// String lookups use ==, an ordinal and case-sensitive comparison of the whole cell, so "Boss"
	/// does not match "boss".
	/// </summary>
	public Row Find_Name(string find) 
	{
		return rowList.Find(x => x.Name == find);
	}
	
	public List<Row> FindAll_Name(string find) 
	{
		return rowList.FindAll(x => x.Name == find);
	}
	
	public Row Find_QuestLevel(int find) 
	{
		return rowList.Find(x => x.QuestLevel == find);
	}
	
	public List<Row> FindAll_QuestLevel(int find) 
	{
		return rowList.FindAll(x => x.QuestLevel == find);
	}
	
	public Row Find_QuestType(string find) 
	{
		return rowList.Find(x => x.QuestType == find);
	}
	
	public List<Row> FindAll_QuestType(string find) 
	{
		return rowList.FindAll(x => x.QuestType == find);
	}
	
	public Row Find_PlayLevel(int find) 
	{
		return rowList.Find(x => x.PlayLevel == find);
	}
	
	public List<Row> FindAll_PlayLevel(int find) 
	{
		return rowList.FindAll(x => x.PlayLevel == find);
	}
	
	/// <summary>
	/// Blank cells are stored as 0, so Find_PrevIndex(0) matches rows whose PrevIndex cell was
	/// empty as well as rows that contain a literal 0.
	/// </summary>
	public Row Find_PrevIndex(int find) 
	{
		return rowList.Find(x => x.PrevIndex == find);
	}
	
	public List<Row> FindAll_PrevIndex(int find) 
	{
		return rowList.FindAll(x => x.PrevIndex == find);
	}
	
	public Row Find_PrevLevel(int find) 
	{
		return rowList.Find(x => x.PrevLevel == find);
	}
	
	public List<Row> FindAll_PrevLevel(int find) 
	{
		return rowList.FindAll(x => x.PrevLevel == find);
	}
	
	public Row Find_LimitTime(int find) 
	{
		return rowList.Find(x => x.LimitTime == find);
	}
	
	public List<Row> FindAll_LimitTime(int find) 
	{
		return rowList.FindAll(x => x.LimitTime == find);
	}
	
	public Row Find_EXP(int find) 
	{
		return rowList.Find(x => x.EXP == find);
	}
	
	public List<Row> FindAll_EXP(int find) 
	{
		return rowList.FindAll(x => x.EXP == find);
	}
	
	public Row Find_Gold(int find) 
	{
		return rowList.Find(x => x.Gold == find);
	}
	
	public List<Row> FindAll_Gold(int find) 
	{
		return rowList.FindAll(x => x.Gold == find);
	}
	
	public Row Find_RewardItemTable(int find) 
	{
		return rowList.Find(x => x.RewardItemTable == find);
	}
	
	public List<Row> FindAll_RewardItemTable(int find) 
	{
		return rowList.FindAll(x => x.RewardItemTable == find);
	}
	
	public Row Find_RewardItemCount(int find) 
	{
		return rowList.Find(x => x.RewardItemCount == find);
	}
	
	public List<Row> FindAll_RewardItemCount(int find) 
	{
		return rowList.FindAll(x => x.RewardItemCount == find);
	}
	
	public Row Find_RecoveryPotion(int find) 
	{
		return rowList.Find(x => x.RecoveryPotion == find);
	}
	
	public List<Row> FindAll_RecoveryPotion(int find) 
	{
		return rowList.FindAll(x => x.RecoveryPotion == find);
	}
	
	public Row Find_RevivePotion(int find) 
	{
		return rowList.Find(x => x.RevivePotion == find);
	}
	
	public List<Row> FindAll_RevivePotion(int find) 
	{
		return rowList.FindAll(x => x.RevivePotion == find);
	}
	
	public Row Find_ReviveLimit(int find) 
	{
		return rowList.Find(x => x.ReviveLimit == find);
	}
	
	public List<Row> FindAll_ReviveLimit(int find) 
	{
		return rowList.FindAll(x => x.ReviveLimit == find);
	}
	
	public Row Find_Scene(string find) 
	{
		return rowList.Find(x => x.Scene == find);
	}
	
	public List<Row> FindAll_Scene(string find) 
	{
		return rowList.FindAll(x => x.Scene == find);
	}
	
	/// <summary>
	/// Act comes from position 16 and also reads as 0 when blank.
	/// </summary>
	public Row Find_Act(int find) 
	{
		return rowList.Find(x => x.Act == find);
	}
	
	public List<Row> FindAll_Act(int find) 
	{
		return rowList.FindAll(x => x.Act == find);
	}
	
	public Row Find_AddFriend(string find) 
	{
		return rowList.Find(x => x.AddFriend == find);
	}
	
	public List<Row> FindAll_AddFriend(string find) 
	{
		return rowList.FindAll(x => x.AddFriend == find);
	}
	
	/// <summary>
	/// Expedition is read from position 18; blank cells become 0.
	/// </summary>
	public Row Find_Expedition(int find) 
	{
		return rowList.Find(x => x.Expedition == find);
	}
	
	public List<Row> FindAll_Expedition(int find) 
	{
		return rowList.FindAll(x => x.Expedition == find);
	}
	
	public Row Find_EventFlow(string find) 
	{
		return rowList.Find(x => x.EventFlow == find);
	}
	
	public List<Row> FindAll_EventFlow(string find) 
	{
		return rowList.FindAll(x => x.EventFlow == find);
	}
	
	public Row Find_SectionImage(string find) 
	{
		return rowList.Find(x => x.SectionImage == find);
	}
	
	public List<Row> FindAll_SectionImage(string find) 
	{
		return rowList.FindAll(x => x.SectionImage == find);
	}
	
	public Row Find_Narator(string find) 
	{
		return rowList.Find(x => x.Narator == find);
	}
	
	public List<Row> FindAll_Narator(string find) 
	{
		return rowList.FindAll(x => x.Narator == find);
	}
	
	public Row Find_HuntedName(string find) 
	{
		return rowList.Find(x => x.HuntedName == find);
	}
	
	public List<Row> FindAll_HuntedName(string find) 
	{
		return rowList.FindAll(x => x.HuntedName == find);
	}
	
	public Row Find_Monsters(string find) 
	{
		return rowList.Find(x => x.Monsters == find);
	}
	
	public List<Row> FindAll_Monsters(string find) 
	{
		return rowList.FindAll(x => x.Monsters == find);
	}
	
	/// <summary>
	/// RecommendLevel is numeric, while RecommendAttack and RecommendDefense are kept as text, so
	/// they are matched as strings, not numbers.
	/// </summary>
	public Row Find_RecommendLevel(int find) 
	{
		return rowList.Find(x => x.RecommendLevel == find);
	}
	
	public List<Row> FindAll_RecommendLevel(int find) 
	{
		return rowList.FindAll(x => x.RecommendLevel == find);
	}
	
	public Row Find_RecommendAttack(string find) 
	{
		return rowList.Find(x => x.RecommendAttack == find);
	}
	
	public List<Row> FindAll_RecommendAttack(string find) 
	{
		return rowList.FindAll(x => x.RecommendAttack == find);
	}
	
	public Row Find_RecommendDefense(string find) 
	{
		return rowList.Find(x => x.RecommendDefense == find);
	}
	
	public List<Row> FindAll_RecommendDefense(string find) 
	{
		return rowList.FindAll(x => x.RecommendDefense == find);
	}
	
	public Row Find_SubQuest1(int find) 
	{
		return rowList.Find(x => x.SubQuest1 == find);
	}
	
	public List<Row> FindAll_SubQuest1(int find) 
	{
		return rowList.FindAll(x => x.SubQuest1 == find);
	}
	
	public Row Find_SubQuest2(int find) 
	{
		return rowList.Find(x => x.SubQuest2 == find);
	}
	
	public List<Row> FindAll_SubQuest2(int find) 
	{
		return rowList.FindAll(x => x.SubQuest2 == find);
	}
	
	public Row Find_SubQuest3(int find) 
	{
		return rowList.Find(x => x.SubQuest3 == find);
	}
	
	public List<Row> FindAll_SubQuest3(int find) 
	{
		return rowList.FindAll(x => x.SubQuest3 == find);
	}
	
	/// <summary>
	/// Matches the whole DropItems cell exactly; it does not search for one item inside a longer
	/// cell value.
	/// </summary>
	public Row Find_DropItems(string find) 
	{
		return rowList.Find(x => x.DropItems == find);
	}
	
	public List<Row> FindAll_DropItems(string find) 
	{
		return rowList.FindAll(x => x.DropItems == find);
	}
	
	public Row Find_CorruptBuff(string find) 
	{
		return rowList.Find(x => x.CorruptBuff == find);
	}
	
	public List<Row> FindAll_CorruptBuff(string find) 
	{
		return rowList.FindAll(x => x.CorruptBuff == find);
	}
	
	public Row Find_CompanionBuff(string find) 
	{
		return rowList.Find(x => x.CompanionBuff == find);
	}
	
	public List<Row> FindAll_CompanionBuff(string find) 
	{
		return rowList.FindAll(x => x.CompanionBuff == find);
	}
	
	/// <summary>
	/// FirstClearReward is read from position 33 as an int.
	/// </summary>
	public Row Find_FirstClearReward(int find) 
	{
		return rowList.Find(x => x.FirstClearReward == find);
	}
	
	public List<Row> FindAll_FirstClearReward(int find) 
	{
		return rowList.FindAll(x => x.FirstClearReward == find);
	}
	
	/// <summary>
	/// Find_EnableAutoFight(0) returns the first row whose cell was blank or literally 0, because
	/// both are stored as 0.
	/// </summary>
	public Row Find_EnableAutoFight(int find) 
	{
		return rowList.Find(x => x.EnableAutoFight == find);
	}
	
	public List<Row> FindAll_EnableAutoFight(int find) 
	{
		return rowList.FindAll(x => x.EnableAutoFight == find);
	}
	
	/// <summary>
	/// A plain mutable class with public fields in the same order as the CSV columns. Lookups
	/// return the stored instances, so editing a returned Row changes the table's data.
	/// </summary>
	public class Row
	{
		public int Index;
		public string Name;
		public int QuestLevel;
		public string QuestType;
		public int PlayLevel;
		public int PrevIndex;
		public int PrevLevel;
		public int LimitTime;
		public int EXP;
		public int Gold;
		public int RewardItemTable;
		public int RewardItemCount;
		public int RecoveryPotion;
		public int RevivePotion;
		public int ReviveLimit;
		public string Scene;
		public int Act;
		public string AddFriend;
		public int Expedition;
		public string EventFlow;
		public string SectionImage;
		public string Narator;
		public string HuntedName;
		public string Monsters;
		public int RecommendLevel;
		public string RecommendAttack;
		public string RecommendDefense;
		public int SubQuest1;
		public int SubQuest2;
		public int SubQuest3;
		public string DropItems;
		public string CorruptBuff;
		public string CompanionBuff;
		public int FirstClearReward;
		public int EnableAutoFight;
	}
}
