using System;
using System.Collections.Generic;
/// <summary>
/// Holds the item catalogue as a flat list of rows in sheet order, with no key index, so every
/// lookup walks the whole list. Lookups before Load just search an empty list and return null or an
/// empty list.
/// </summary>
public class SystemData_ItemTable {

	/// <summary>
	/// Set only at the end of Load, so it stays false if parsing throws on the first load.
	/// </summary>
	private bool isLoaded = false;
	/// <summary>
	/// The same list instance is handed out by GetRowList and refilled by Load, so a caller holding
	/// it sees the contents change on reload.
	/// </summary>
	private List<Row> rowList = new List<Row>();

	/// <summary>
	/// isLoaded
	/// </summary>
	public bool IsLoaded()
	{
		// Stays true after a later Load that throws partway, even though the list may then hold
		// only some rows.
		return isLoaded;
	}

	/// <summary>
	/// GetRowList
	/// </summary>
	public List<Row> GetRowList()
	{
		// Returns the live list, not a copy, so callers that add or remove rows change what every
		// Find method sees.
		return rowList;
	}

	/// <summary>
	/// CSV Load
	/// </summary>
	public void Load(string csv)
	{
		// initialize
		rowList.Clear();

		// csv parse
		string[][] parseData = C2TPro.CsvParser.Parse(csv);

		// set
		for (int i=1 ; i < parseData.Length ; i++)
		{
			// Row i of the parse maps to column positions 0 to 41 by fixed position, not by header
			// name, so reordering or inserting a sheet column silently shifts every later field. A
			// data row with fewer than 42 cells throws IndexOutOfRangeException and stops the load
			// with the rows so far already added.
			Row temp = new Row();
							// Empty int cells become 0, so 0 also means "not set" and cannot be
							// told apart from a real zero. Non-numeric text or a value past Int32
							// range throws FormatException or OverflowException rather than
							// falling back to 0.
							temp.Index =string.IsNullOrEmpty(parseData[i][0]) ? 0 : Convert.ToInt32(parseData[i][0]);
			 					// String cells are copied as they are, so an empty cell stays an
			 					// empty string and the Find methods match it only by an empty
			 					// string, not null.
			 					temp.Name = parseData[i][1];
			 					temp.Category = parseData[i][2];
			 					temp.Type = parseData[i][3];
			 					temp.Group = parseData[i][4];
			 					temp.SubGroup = parseData[i][5];
					temp.Grade =string.IsNullOrEmpty(parseData[i][6]) ? 0 : Convert.ToInt32(parseData[i][6]);
			 					temp.BuyType = parseData[i][7];
					temp.BuyPrice =string.IsNullOrEmpty(parseData[i][8]) ? 0 : Convert.ToInt32(parseData[i][8]);
			 					temp.SellType = parseData[i][9];
					temp.SellPrice =string.IsNullOrEmpty(parseData[i][10]) ? 0 : Convert.ToInt32(parseData[i][10]);
					temp.ReforgingSkillPrice =string.IsNullOrEmpty(parseData[i][11]) ? 0 : Convert.ToInt32(parseData[i][11]);
					temp.AddShardSlotPrice =string.IsNullOrEmpty(parseData[i][12]) ? 0 : Convert.ToInt32(parseData[i][12]);
					temp.MaxCount =string.IsNullOrEmpty(parseData[i][13]) ? 0 : Convert.ToInt32(parseData[i][13]);
					temp.MaxGemSocket =string.IsNullOrEmpty(parseData[i][14]) ? 0 : Convert.ToInt32(parseData[i][14]);
					temp.UpgradeExp =string.IsNullOrEmpty(parseData[i][15]) ? 0 : Convert.ToInt32(parseData[i][15]);
					temp.UpgradeIndex =string.IsNullOrEmpty(parseData[i][16]) ? 0 : Convert.ToInt32(parseData[i][16]);
					temp.Compose =string.IsNullOrEmpty(parseData[i][17]) ? 0 : Convert.ToInt32(parseData[i][17]);
					temp.ComposeIndex =string.IsNullOrEmpty(parseData[i][18]) ? 0 : Convert.ToInt32(parseData[i][18]);
					temp.Disassemble =string.IsNullOrEmpty(parseData[i][19]) ? 0 : Convert.ToInt32(parseData[i][19]);
					temp.DisassemblePrice =string.IsNullOrEmpty(parseData[i][20]) ? 0 : Convert.ToInt32(parseData[i][20]);
					temp.DisassembleFixRewardIndex =string.IsNullOrEmpty(parseData[i][21]) ? 0 : Convert.ToInt32(parseData[i][21]);
					temp.DisassembleFixRewardAmount =string.IsNullOrEmpty(parseData[i][22]) ? 0 : Convert.ToInt32(parseData[i][22]);
					temp.DisassembleRandomRewardIndex =string.IsNullOrEmpty(parseData[i][23]) ? 0 : Convert.ToInt32(parseData[i][23]);
					temp.MinSkillCount =string.IsNullOrEmpty(parseData[i][24]) ? 0 : Convert.ToInt32(parseData[i][24]);
					temp.MaxSkillCount =string.IsNullOrEmpty(parseData[i][25]) ? 0 : Convert.ToInt32(parseData[i][25]);
					temp.RandomSkillIndex =string.IsNullOrEmpty(parseData[i][26]) ? 0 : Convert.ToInt32(parseData[i][26]);
					temp.MinShardSlot =string.IsNullOrEmpty(parseData[i][27]) ? 0 : Convert.ToInt32(parseData[i][27]);
					temp.MaxShardSlot =string.IsNullOrEmpty(parseData[i][28]) ? 0 : Convert.ToInt32(parseData[i][28]);
					temp.LimitShardSlot =string.IsNullOrEmpty(parseData[i][29]) ? 0 : Convert.ToInt32(parseData[i][29]);
					temp.BonusReset =string.IsNullOrEmpty(parseData[i][30]) ? 0 : Convert.ToInt32(parseData[i][30]);
					temp.TranscendenceIndex =string.IsNullOrEmpty(parseData[i][31]) ? 0 : Convert.ToInt32(parseData[i][31]);
					temp.TranscendenceEXP =string.IsNullOrEmpty(parseData[i][32]) ? 0 : Convert.ToInt32(parseData[i][32]);
					temp.TranscendenceGold =string.IsNullOrEmpty(parseData[i][33]) ? 0 : Convert.ToInt32(parseData[i][33]);
			 					temp.Prefab = parseData[i][34];
			 					temp.Texture = parseData[i][35];
			 					temp.Normal = parseData[i][36];
			 					temp.IconName = parseData[i][37];
			 					temp.Localize = parseData[i][38];
			 					temp.ShopBuyIndex = parseData[i][39];
			 					temp.DropQuestIndex = parseData[i][40];
			 					temp.Rarity = parseData[i][41];
			// Rows are appended in sheet order, which decides which match the first-match Find
			// methods return.
			rowList.Add(temp);
		}

		// Reached only when every row parsed; a partial failure leaves rowList part filled.
		isLoaded = true;
	}

	/// <summary>
	/// Get RowNum
	/// </summary>
	public int NumRows()
	{
		return rowList.Count;
	}

	/// <summary>
	/// Get Row at index
	/// </summary>
	public Row GetAt(int i)
	{
		// Only guards the upper bound; a negative i still throws ArgumentOutOfRangeException from
		// the list.
		if (rowList.Count <= i)
			return null;
		return rowList[i];
	}

	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_Index(int find)
	{
		// Returns the first row in sheet order with this Index, or null. Since empty cells load as
		// 0, searching 0 also finds rows whose Index cell was blank. Duplicate indexes are not
		// rejected at load, so use FindAll_Index to see them all.
		return rowList.Find(x=>x.Index == find);
	}
		/// <summary>
		/// Returns a new list each call, empty rather than null when nothing matches.
		/// </summary>
		public List<Row> FindAll_Index(int find)
	{
		return rowList.FindAll(x=>x.Index == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_Name(string find)
	{
		// Uses ordinal string equality, so matching is case sensitive and exact, with no trimming
		// of spaces.
		return rowList.Find(x=>x.Name == find);
	}
		public List<Row> FindAll_Name(string find)
	{
		return rowList.FindAll(x=>x.Name == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_Category(string find)
	{
		return rowList.Find(x=>x.Category == find);
	}
		public List<Row> FindAll_Category(string find)
	{
		return rowList.FindAll(x=>x.Category == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_Type(string find)
	{
		return rowList.Find(x=>x.Type == find);
	}
		public List<Row> FindAll_Type(string find)
	{
		return rowList.FindAll(x=>x.Type == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_Group(string find)
	{
		return rowList.Find(x=>x.Group == find);
	}
		public List<Row> FindAll_Group(string find)
	{
		return rowList.FindAll(x=>x.Group == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_SubGroup(string find)
	{
		return rowList.Find(x=>x.SubGroup == find);
	}
		public List<Row> FindAll_SubGroup(string find)
	{
		return rowList.FindAll(x=>x.SubGroup == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_Grade(int find)
	{
		// Searching 0 matches blank Grade cells as well as a real grade 0. The same holds for
		// every int-valued Find below.
		return rowList.Find(x=>x.Grade == find);
	}
		public List<Row> FindAll_Grade(int find)
	{
		return rowList.FindAll(x=>x.Grade == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_BuyType(string find)
	{
		return rowList.Find(x=>x.BuyType == find);
	}
		public List<Row> FindAll_BuyType(string find)
	{
		return rowList.FindAll(x=>x.BuyType == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_BuyPrice(int find)
	{
		return rowList.Find(x=>x.BuyPrice == find);
	}
		public List<Row> FindAll_BuyPrice(int find)
	{
		return rowList.FindAll(x=>x.BuyPrice == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_SellType(string find)
	{
		return rowList.Find(x=>x.SellType == find);
	}
		public List<Row> FindAll_SellType(string find)
	{
		return rowList.FindAll(x=>x.SellType == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_SellPrice(int find)
	{
		return rowList.Find(x=>x.SellPrice == find);
	}
		public List<Row> FindAll_SellPrice(int find)
	{
		return rowList.FindAll(x=>x.SellPrice == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_ReforgingSkillPrice(int find)
	{
		return rowList.Find(x=>x.ReforgingSkillPrice == find);
	}
		public List<Row> FindAll_ReforgingSkillPrice(int find)
	{
		return rowList.FindAll(x=>x.ReforgingSkillPrice == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_AddShardSlotPrice(int find)
	{
		return rowList.Find(x=>x.AddShardSlotPrice == find);
	}
		public List<Row> FindAll_AddShardSlotPrice(int find)
	{
		return rowList.FindAll(x=>x.AddShardSlotPrice == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_MaxCount(int find)
	{
		return rowList.Find(x=>x.MaxCount == find);
	}
		public List<Row> FindAll_MaxCount(int find)
	{
		return rowList.FindAll(x=>x.MaxCount == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_MaxGemSocket(int find)
	{
		return rowList.Find(x=>x.MaxGemSocket == find);
	}
		public List<Row> FindAll_MaxGemSocket(int find)
	{
		return rowList.FindAll(x=>x.MaxGemSocket == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_UpgradeExp(int find)
	{
		return rowList.Find(x=>x.UpgradeExp == find);
	}
		public List<Row> FindAll_UpgradeExp(int find)
	{
		return rowList.FindAll(x=>x.UpgradeExp == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_UpgradeIndex(int find)
	{
		return rowList.Find(x=>x.UpgradeIndex == find);
	}
		public List<Row> FindAll_UpgradeIndex(int find)
	{
		return rowList.FindAll(x=>x.UpgradeIndex == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_Compose(int find)
	{
		return rowList.Find(x=>x.Compose == find);
	}
		public List<Row> FindAll_Compose(int find)
	{
		return rowList.FindAll(x=>x.Compose == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_ComposeIndex(int find)
	{
		return rowList.Find(x=>x.ComposeIndex == find);
	}
		public List<Row> FindAll_ComposeIndex(int find)
	{
		return rowList.FindAll(x=>x.ComposeIndex == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_Disassemble(int find)
	{
		return rowList.Find(x=>x.Disassemble == find);
	}
		public List<Row> FindAll_Disassemble(int find)
	{
		return rowList.FindAll(x=>x.Disassemble == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_DisassemblePrice(int find)
	{
		return rowList.Find(x=>x.DisassemblePrice == find);
	}
		public List<Row> FindAll_DisassemblePrice(int find)
	{
		return rowList.FindAll(x=>x.DisassemblePrice == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_DisassembleFixRewardIndex(int find)
	{
		return rowList.Find(x=>x.DisassembleFixRewardIndex == find);
	}
		public List<Row> FindAll_DisassembleFixRewardIndex(int find)
	{
		return rowList.FindAll(x=>x.DisassembleFixRewardIndex == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_DisassembleFixRewardAmount(int find)
	{
		return rowList.Find(x=>x.DisassembleFixRewardAmount == find);
	}
		public List<Row> FindAll_DisassembleFixRewardAmount(int find)
	{
		return rowList.FindAll(x=>x.DisassembleFixRewardAmount == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_DisassembleRandomRewardIndex(int find)
	{
		return rowList.Find(x=>x.DisassembleRandomRewardIndex == find);
	}
		public List<Row> FindAll_DisassembleRandomRewardIndex(int find)
	{
		return rowList.FindAll(x=>x.DisassembleRandomRewardIndex == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_MinSkillCount(int find)
	{
		return rowList.Find(x=>x.MinSkillCount == find);
	}
		public List<Row> FindAll_MinSkillCount(int find)
	{
		return rowList.FindAll(x=>x.MinSkillCount == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_MaxSkillCount(int find)
	{
		return rowList.Find(x=>x.MaxSkillCount == find);
	}
		public List<Row> FindAll_MaxSkillCount(int find)
	{
		return rowList.FindAll(x=>x.MaxSkillCount == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_RandomSkillIndex(int find)
	{
		return rowList.Find(x=>x.RandomSkillIndex == find);
	}
		public List<Row> FindAll_RandomSkillIndex(int find)
	{
		return rowList.FindAll(x=>x.RandomSkillIndex == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_MinShardSlot(int find)
	{
		return rowList.Find(x=>x.MinShardSlot == find);
	}
		public List<Row> FindAll_MinShardSlot(int find)
	{
		return rowList.FindAll(x=>x.MinShardSlot == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_MaxShardSlot(int find)
	{
		return rowList.Find(x=>x.MaxShardSlot == find);
	}
		public List<Row> FindAll_MaxShardSlot(int find)
	{
		return rowList.FindAll(x=>x.MaxShardSlot == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_LimitShardSlot(int find)
	{
		return rowList.Find(x=>x.LimitShardSlot == find);
	}
		public List<Row> FindAll_LimitShardSlot(int find)
	{
		return rowList.FindAll(x=>x.LimitShardSlot == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_BonusReset(int find)
	{
		return rowList.Find(x=>x.BonusReset == find);
	}
		public List<Row> FindAll_BonusReset(int find)
	{
		return rowList.FindAll(x=>x.BonusReset == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_TranscendenceIndex(int find)
	{
		return rowList.Find(x=>x.TranscendenceIndex == find);
	}
		public List<Row> FindAll_TranscendenceIndex(int find)
	{
		return rowList.FindAll(x=>x.TranscendenceIndex == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_TranscendenceEXP(int find)
	{
		return rowList.Find(x=>x.TranscendenceEXP == find);
	}
		public List<Row> FindAll_TranscendenceEXP(int find)
	{
		return rowList.FindAll(x=>x.TranscendenceEXP == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_TranscendenceGold(int find)
	{
		return rowList.Find(x=>x.TranscendenceGold == find);
	}
		public List<Row> FindAll_TranscendenceGold(int find)
	{
		return rowList.FindAll(x=>x.TranscendenceGold == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_Prefab(string find)
	{
		return rowList.Find(x=>x.Prefab == find);
	}
		public List<Row> FindAll_Prefab(string find)
	{
		return rowList.FindAll(x=>x.Prefab == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_Texture(string find)
	{
		return rowList.Find(x=>x.Texture == find);
	}
		public List<Row> FindAll_Texture(string find)
	{
		return rowList.FindAll(x=>x.Texture == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_Normal(string find)
	{
		return rowList.Find(x=>x.Normal == find);
	}
		public List<Row> FindAll_Normal(string find)
	{
		return rowList.FindAll(x=>x.Normal == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_IconName(string find)
	{
		return rowList.Find(x=>x.IconName == find);
	}
		public List<Row> FindAll_IconName(string find)
	{
		return rowList.FindAll(x=>x.IconName == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_Localize(string find)
	{
		return rowList.Find(x=>x.Localize == find);
	}
		public List<Row> FindAll_Localize(string find)
	{
		return rowList.FindAll(x=>x.Localize == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_ShopBuyIndex(string find)
	{
		return rowList.Find(x=>x.ShopBuyIndex == find);
	}
		public List<Row> FindAll_ShopBuyIndex(string find)
	{
		return rowList.FindAll(x=>x.ShopBuyIndex == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_DropQuestIndex(string find)
	{
		return rowList.Find(x=>x.DropQuestIndex == find);
	}
		public List<Row> FindAll_DropQuestIndex(string find)
	{
		return rowList.FindAll(x=>x.DropQuestIndex == find);
	}
	/// <summary>
	/// Find (find first data)
	/// </summary>
	public Row Find_Rarity(string find)
	{
		return rowList.Find(x=>x.Rarity == find);
	}
		public List<Row> FindAll_Rarity(string find)
	{
		return rowList.FindAll(x=>x.Rarity == find);
	}
	/// <summary>
	/// Row
	/// </summary>
	public class Row
	{

		// Index
		public int Index;

		// 이름
		public string Name;

		// 분류
		public string Category;

		// 타입
		public string Type;

		// 그룹
		public string Group;

		// 서브그룹
		public string SubGroup;

		// 등급
		public int Grade;

		// 구입가능타입
		public string BuyType;

		// 구입 가격
		public int BuyPrice;

		// 판매 가능 타입
		public string SellType;

		// 판매 가격
		public int SellPrice;

		// 스킬 재설정 비용
		public int ReforgingSkillPrice;

		// 샤드 슬롯 추가 가격
		public int AddShardSlotPrice;

		// 소지 수
		public int MaxCount;

		// 젬 최대 장착 수
		public int MaxGemSocket;

		// 강화 시 요구 경험치량
		public int UpgradeExp;

		// 강화 레벨별 스탯 추가 인덱스
		public int UpgradeIndex;

		// 조합 등급
		public int Compose;

		// 조합용 추가 스탯 인덱스
		public int ComposeIndex;

		// 분해 타입
		public int Disassemble;

		// 분해 시 필요 비용
		public int DisassemblePrice;

		// 분해 고정 보상 인덱스
		public int DisassembleFixRewardIndex;

		// 분해 고정 보상 개수?
		public int DisassembleFixRewardAmount;

		// 분해 랜덤 보상 인덱스
		public int DisassembleRandomRewardIndex;

		// 최소 스킬 갯수
		public int MinSkillCount;

		// 최대 스킬 갯수
		public int MaxSkillCount;

		// 랜덤 스킬 인덱스
		public int RandomSkillIndex;

		// 최소 샤드 슬롯
		public int MinShardSlot;

		// 최대 샤드 슬롯
		public int MaxShardSlot;

		// 최대 추가 가능 샤드 슬롯
		public int LimitShardSlot;

		// 스킬 및 샤드 재설정 비용
		public int BonusReset;

		// 초월하기 조건
		public int TranscendenceIndex;

		// 초월하기 경험치
		public int TranscendenceEXP;

		// 초월하기 골드
		public int TranscendenceGold;

		// 프리팹명
		public string Prefab;

		// 텍스쳐명
		public string Texture;

		// Normal 명
		public string Normal;

		// 아이콘
		public string IconName;

		// 로컬라이즈
		public string Localize;

		// 상점판매조건
		public string ShopBuyIndex;

		// 드랍조건
		public string DropQuestIndex;

		// 등급?
		public string Rarity;

	}
}
