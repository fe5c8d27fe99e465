/// <summary>
/// Turns CSV text into a list of Row objects, one per data line, and offers lookups over that list
/// by any single column. Load is the only method that fills the table. It clears the list, skips
/// the first grid row, converts columns 2 to 46 to integers (a blank cell becomes 0), and keeps
/// columns 0, 1 and 47 to 49 as raw strings. IsLoaded, NumRows, GetAt and GetRowList read that
/// state. Each Find_ method returns the first row in file order whose field equals the argument, or
/// null. Each FindAll_ method returns a new list of every such row, which may be empty.
/// </summary>
public class SystemData_PlayerSkillTable{
	/// <summary>
	/// Becomes true only after the loop in Load has built every row. Nothing in the class sets it
	/// back to false, so after one successful Load it stays true.
	/// </summary>
	bool isLoaded;
	/// <summary>
	/// Holds the rows in CSV line order. Every lookup scans this list from the start, so that order
	/// decides which row a Find_ method returns when several rows match.
	/// </summary>
	System.Collections.Generic.List<Row> rowList = new System.Collections.Generic.List<Row>();

	/// <summary>
	/// The table starts with an empty list and IsLoaded false. Lookups before Load return null or
	/// empty lists rather than throwing.
	/// </summary>
	public SystemData_PlayerSkillTable()
	{

	}

	/// <summary>
	/// Tells callers whether Load has finished at least once. A file with only a header line still
	/// makes this true while NumRows is 0.
	/// </summary>
	public bool IsLoaded()
	{
		return isLoaded;
	}

	/// <summary>
	/// Returns the live list, not a copy. Load clears and refills this same instance, so a
	/// reference kept by a caller sees the new rows. Adding or removing items through it changes
	/// what every lookup here sees.
	/// </summary>
	public System.Collections.Generic.List<Row> GetRowList()
	{
		return rowList;
	}

	/// <summary>
	/// Rebuilds the table from the CSV text. Each grid row after the first must have at least 50
	/// cells, or the indexing below throws IndexOutOfRangeException and leaves the rows built so
	/// far in the list.
	/// </summary>
	public void Load(string csv)
	{
		// Clearing first makes a second Load replace the old rows instead of appending to them.
		// Because the same list object is kept, references from GetRowList stay valid.
		rowList.Clear();
		// The grid is used as grid[row][column]. The loop depends only on its row count and on
		// each row's cells being reachable by index.
		string[][] grid = C2TPro.CsvParser.Parse(csv);
		// Starts at 1, so grid row 0 is treated as a header and never becomes a Row. A grid of 3
		// rows yields 2 Row objects; a grid of 0 or 1 rows yields none.
		for (int i = 1; i < grid.Length; i++) {
			// A fresh Row per line means no value carries over from the previous line. Any field
			// not assigned would keep its default.
			Row row = new Row();
			// Type and Category are copied as text with no trimming or conversion, so the lookups
			// on them compare against exactly what the cell held.
			row.Type = grid[i][0];
			row.Category = grid[i][1];
			// Every integer column follows this pattern: a null or empty cell becomes 0, and
			// anything else goes through Convert.ToInt32. For example, "" gives 0, "15" gives 15
			// and "-3" gives -3. Text such as "1.5" or "abc" throws FormatException, and a value
			// beyond the int range throws OverflowException. Either exception ends Load partway,
			// with isLoaded unchanged.
			row.Grade = string.IsNullOrEmpty(grid[i][2]) ? 0 : System.Convert.ToInt32(grid[i][2]);
			row.MinValue = string.IsNullOrEmpty(grid[i][3]) ? 0 : System.Convert.ToInt32(grid[i][3]);
			row.MaxValue = string.IsNullOrEmpty(grid[i][4]) ? 0 : System.Convert.ToInt32(grid[i][4]);
			row.KeepTime = string.IsNullOrEmpty(grid[i][5]) ? 0 : System.Convert.ToInt32(grid[i][5]);
			row.AddMaxHP = string.IsNullOrEmpty(grid[i][6]) ? 0 : System.Convert.ToInt32(grid[i][6]);
			row.AddMaxST = string.IsNullOrEmpty(grid[i][7]) ? 0 : System.Convert.ToInt32(grid[i][7]);
			row.AddRecoveryST = string.IsNullOrEmpty(grid[i][8]) ? 0 : System.Convert.ToInt32(grid[i][8]);
			row.DecSpendST = string.IsNullOrEmpty(grid[i][9]) ? 0 : System.Convert.ToInt32(grid[i][9]);
			row.AddAttackPower = string.IsNullOrEmpty(grid[i][10]) ? 0 : System.Convert.ToInt32(grid[i][10]);
			row.AddDefensePower = string.IsNullOrEmpty(grid[i][11]) ? 0 : System.Convert.ToInt32(grid[i][11]);
			row.AddCriticalRate = string.IsNullOrEmpty(grid[i][12]) ? 0 : System.Convert.ToInt32(grid[i][12]);
			row.AddFirePower = string.IsNullOrEmpty(grid[i][13]) ? 0 : System.Convert.ToInt32(grid[i][13]);
			row.AddWindPower = string.IsNullOrEmpty(grid[i][14]) ? 0 : System.Convert.ToInt32(grid[i][14]);
			row.AddElectronicPower = string.IsNullOrEmpty(grid[i][15]) ? 0 : System.Convert.ToInt32(grid[i][15]);
			row.AddDarknessPower = string.IsNullOrEmpty(grid[i][16]) ? 0 : System.Convert.ToInt32(grid[i][16]);
			row.AddFireResist = string.IsNullOrEmpty(grid[i][17]) ? 0 : System.Convert.ToInt32(grid[i][17]);
			row.AddWindResist = string.IsNullOrEmpty(grid[i][18]) ? 0 : System.Convert.ToInt32(grid[i][18]);
			row.AddElectronicResist = string.IsNullOrEmpty(grid[i][19]) ? 0 : System.Convert.ToInt32(grid[i][19]);
			row.AddDarknessResist = string.IsNullOrEmpty(grid[i][20]) ? 0 : System.Convert.ToInt32(grid[i][20]);
			row.AddGroggyPower = string.IsNullOrEmpty(grid[i][21]) ? 0 : System.Convert.ToInt32(grid[i][21]);
			row.AddStunPower = string.IsNullOrEmpty(grid[i][22]) ? 0 : System.Convert.ToInt32(grid[i][22]);
			row.AddWeakPower = string.IsNullOrEmpty(grid[i][23]) ? 0 : System.Convert.ToInt32(grid[i][23]);
			row.AddPoisonPower = string.IsNullOrEmpty(grid[i][24]) ? 0 : System.Convert.ToInt32(grid[i][24]);
			row.AddExplosionPower = string.IsNullOrEmpty(grid[i][25]) ? 0 : System.Convert.ToInt32(grid[i][25]);
			row.AddStunImmune = string.IsNullOrEmpty(grid[i][26]) ? 0 : System.Convert.ToInt32(grid[i][26]);
			row.AddWeakImmune = string.IsNullOrEmpty(grid[i][27]) ? 0 : System.Convert.ToInt32(grid[i][27]);
			row.AddPoisonImmune = string.IsNullOrEmpty(grid[i][28]) ? 0 : System.Convert.ToInt32(grid[i][28]);
			row.AddExplosionImmune = string.IsNullOrEmpty(grid[i][29]) ? 0 : System.Convert.ToInt32(grid[i][29]);
			row.UpgradeEvade = string.IsNullOrEmpty(grid[i][30]) ? 0 : System.Convert.ToInt32(grid[i][30]);
			row.AddGuardLevel = string.IsNullOrEmpty(grid[i][31]) ? 0 : System.Convert.ToInt32(grid[i][31]);
			row.AddRewardExp = string.IsNullOrEmpty(grid[i][32]) ? 0 : System.Convert.ToInt32(grid[i][32]);
			row.AddRewardGold = string.IsNullOrEmpty(grid[i][33]) ? 0 : System.Convert.ToInt32(grid[i][33]);
			row.AddRewardItem = string.IsNullOrEmpty(grid[i][34]) ? 0 : System.Convert.ToInt32(grid[i][34]);
			row.AddRewardTooth = string.IsNullOrEmpty(grid[i][35]) ? 0 : System.Convert.ToInt32(grid[i][35]);
			row.AutoRecovery = string.IsNullOrEmpty(grid[i][36]) ? 0 : System.Convert.ToInt32(grid[i][36]);
			row.Berserker = string.IsNullOrEmpty(grid[i][37]) ? 0 : System.Convert.ToInt32(grid[i][37]);
			row.AddMoveSpeed = string.IsNullOrEmpty(grid[i][38]) ? 0 : System.Convert.ToInt32(grid[i][38]);
			row.DecSpecialAttackCoolTime = string.IsNullOrEmpty(grid[i][39]) ? 0 : System.Convert.ToInt32(grid[i][39]);
			row.AddShootableAttackPower = string.IsNullOrEmpty(grid[i][40]) ? 0 : System.Convert.ToInt32(grid[i][40]);
			row.AddEvadeDistance = string.IsNullOrEmpty(grid[i][41]) ? 0 : System.Convert.ToInt32(grid[i][41]);
			row.Pickup = string.IsNullOrEmpty(grid[i][42]) ? 0 : System.Convert.ToInt32(grid[i][42]);
			row.AddRecoveryHP = string.IsNullOrEmpty(grid[i][43]) ? 0 : System.Convert.ToInt32(grid[i][43]);
			row.AddForce = string.IsNullOrEmpty(grid[i][44]) ? 0 : System.Convert.ToInt32(grid[i][44]);
			row.AddStability = string.IsNullOrEmpty(grid[i][45]) ? 0 : System.Convert.ToInt32(grid[i][45]);
			row.AddRage = string.IsNullOrEmpty(grid[i][46]) ? 0 : System.Convert.ToInt32(grid[i][46]);
			// The last three columns are kept as raw strings with no blank-to-zero rule. An empty
			// cell stays whatever string the parser produced for it.
			row.EffectName = grid[i][47];
			row.EffectDummyName = grid[i][48];
			row.IconName = grid[i][49];
			// Rows are appended in the order they appear in the CSV, which the Find_ methods rely
			// on for first-match results.
			rowList.Add(row);
		}
		// Reached only when every line parsed without an exception.
		isLoaded = true;
	}

	/// <summary>
	/// Counts data rows only, since the header line never enters the list. Valid GetAt indexes run
	/// from 0 to NumRows() - 1.
	/// </summary>
	public int NumRows()
	{
		return rowList.Count;
	}

	/// <summary>
	/// Only the upper bound is checked. With 3 rows, GetAt(3) and GetAt(10) return null, but
	/// GetAt(-1) reaches the List indexer and throws ArgumentOutOfRangeException.
	/// </summary>
	public Row GetAt(int i)
	{
		if (rowList.Count <= i) {return null;}
		return rowList[i];
	}

	/// <summary>
	/// Scans linearly and returns the first row whose Type equals the argument by ordinal,
	/// case-sensitive string equality, or null if none does. If several rows share a Type, only the
	/// earliest in the file is ever returned here.
	/// </summary>
	public Row Find_Type(string find)
	{
		return rowList.Find(delegate(Row x) {return x.Type == find;});
	}

	/// <summary>
	/// Always returns a new list, never null; when nothing matches it is empty. The Row objects
	/// inside are the table's own, so editing a field on one changes the stored row.
	/// </summary>
	public System.Collections.Generic.List<Row> FindAll_Type(string find)
	{
		return rowList.FindAll(delegate(Row x) {return x.Type == find;});
	}

	/// <summary>
	/// Same first-match rule as Find_Type, applied to the Category column. A null argument matches
	/// only rows whose Category is null.
	/// </summary>
	public Row Find_Category(string find)
	{
		return rowList.Find(delegate(Row x) {return x.Category == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_Category(string find)
	{
		return rowList.FindAll(delegate(Row x) {return x.Category == find;});
	}

	/// <summary>
	/// Integer lookups compare exact values. Blank cells were stored as 0, so Find_Grade(0) can
	/// return a row whose grade cell was empty as well as one that held "0".
	/// </summary>
	public Row Find_Grade(int find)
	{
		return rowList.Find(delegate(Row x) {return x.Grade == find;});
	}

	/// <summary>
	/// Returns every row with the given grade in file order. For example, with grades 1, 2, 1
	/// loaded, FindAll_Grade(1) returns the first and third rows.
	/// </summary>
	public System.Collections.Generic.List<Row> FindAll_Grade(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.Grade == find;});
	}

	/// <summary>
	/// Matches MinValue exactly; it is not a range test. A row with MinValue 3 and MaxValue 10 is
	/// not found by Find_MinValue(5).
	/// </summary>
	public Row Find_MinValue(int find)
	{
		return rowList.Find(delegate(Row x) {return x.MinValue == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_MinValue(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.MinValue == find;});
	}

	/// <summary>
	/// Looks only at MaxValue. Nothing in Load ties it to MinValue, so a row whose MaxValue is
	/// below its MinValue loads and is found like any other.
	/// </summary>
	public Row Find_MaxValue(int find)
	{
		return rowList.Find(delegate(Row x) {return x.MaxValue == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_MaxValue(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.MaxValue == find;});
	}

	/// <summary>
	/// Compares the integer exactly as stored from the CSV, with no unit conversion applied
	/// anywhere in this class.
	/// </summary>
	public Row Find_KeepTime(int find)
	{
		return rowList.Find(delegate(Row x) {return x.KeepTime == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_KeepTime(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.KeepTime == find;});
	}

	/// <summary>
	/// Like every integer lookup, searching for 0 also returns rows whose cell in this column was
	/// blank.
	/// </summary>
	public Row Find_AddMaxHP(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddMaxHP == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddMaxHP(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddMaxHP == find;});
	}

	public Row Find_AddMaxST(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddMaxST == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddMaxST(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddMaxST == find;});
	}

	public Row Find_AddRecoveryST(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddRecoveryST == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddRecoveryST(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddRecoveryST == find;});
	}

	public Row Find_DecSpendST(int find)
	{
		return rowList.Find(delegate(Row x) {return x.DecSpendST == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_DecSpendST(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.DecSpendST == find;});
	}

	public Row Find_AddAttackPower(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddAttackPower == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddAttackPower(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddAttackPower == find;});
	}

	public Row Find_AddDefensePower(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddDefensePower == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddDefensePower(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddDefensePower == find;});
	}

	public Row Find_AddCriticalRate(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddCriticalRate == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddCriticalRate(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddCriticalRate == find;});
	}

	public Row Find_AddFirePower(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddFirePower == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddFirePower(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddFirePower == find;});
	}

	public Row Find_AddWindPower(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddWindPower == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddWindPower(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddWindPower == find;});
	}

	public Row Find_AddElectronicPower(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddElectronicPower == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddElectronicPower(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddElectronicPower == find;});
	}

	public Row Find_AddDarknessPower(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddDarknessPower == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddDarknessPower(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddDarknessPower == find;});
	}

	public Row Find_AddFireResist(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddFireResist == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddFireResist(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddFireResist == find;});
	}

	public Row Find_AddWindResist(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddWindResist == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddWindResist(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddWindResist == find;});
	}

	public Row Find_AddElectronicResist(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddElectronicResist == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddElectronicResist(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddElectronicResist == find;});
	}

	public Row Find_AddDarknessResist(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddDarknessResist == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddDarknessResist(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddDarknessResist == find;});
	}

	/// <summary>
	/// Uses the same linear scan as every other lookup. Its cost grows with the row count, and the
	/// class keeps no index or cache for repeated searches.
	/// </summary>
	public Row Find_AddGroggyPower(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddGroggyPower == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddGroggyPower(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddGroggyPower == find;});
	}

	public Row Find_AddStunPower(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddStunPower == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddStunPower(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddStunPower == find;});
	}

	public Row Find_AddWeakPower(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddWeakPower == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddWeakPower(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddWeakPower == find;});
	}

	public Row Find_AddPoisonPower(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddPoisonPower == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddPoisonPower(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddPoisonPower == find;});
	}

	public Row Find_AddExplosionPower(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddExplosionPower == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddExplosionPower(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddExplosionPower == find;});
	}

	public Row Find_AddStunImmune(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddStunImmune == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddStunImmune(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddStunImmune == find;});
	}

	public Row Find_AddWeakImmune(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddWeakImmune == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddWeakImmune(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddWeakImmune == find;});
	}

	public Row Find_AddPoisonImmune(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddPoisonImmune == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddPoisonImmune(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddPoisonImmune == find;});
	}

	public Row Find_AddExplosionImmune(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddExplosionImmune == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddExplosionImmune(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddExplosionImmune == find;});
	}

	/// <summary>
	/// First match in file order, or null. A caller that needs every row carrying a given value
	/// must use FindAll_UpgradeEvade instead.
	/// </summary>
	public Row Find_UpgradeEvade(int find)
	{
		return rowList.Find(delegate(Row x) {return x.UpgradeEvade == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_UpgradeEvade(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.UpgradeEvade == find;});
	}

	public Row Find_AddGuardLevel(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddGuardLevel == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddGuardLevel(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddGuardLevel == find;});
	}

	public Row Find_AddRewardExp(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddRewardExp == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddRewardExp(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddRewardExp == find;});
	}

	public Row Find_AddRewardGold(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddRewardGold == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddRewardGold(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddRewardGold == find;});
	}

	public Row Find_AddRewardItem(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddRewardItem == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddRewardItem(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddRewardItem == find;});
	}

	public Row Find_AddRewardTooth(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddRewardTooth == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddRewardTooth(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddRewardTooth == find;});
	}

	/// <summary>
	/// Because many rows may hold 0 in a column that does not apply to them, Find_AutoRecovery(0)
	/// usually says little. FindAll_AutoRecovery(0) may return most of the table.
	/// </summary>
	public Row Find_AutoRecovery(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AutoRecovery == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AutoRecovery(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AutoRecovery == find;});
	}

	public Row Find_Berserker(int find)
	{
		return rowList.Find(delegate(Row x) {return x.Berserker == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_Berserker(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.Berserker == find;});
	}

	public Row Find_AddMoveSpeed(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddMoveSpeed == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddMoveSpeed(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddMoveSpeed == find;});
	}

	public Row Find_DecSpecialAttackCoolTime(int find)
	{
		return rowList.Find(delegate(Row x) {return x.DecSpecialAttackCoolTime == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_DecSpecialAttackCoolTime(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.DecSpecialAttackCoolTime == find;});
	}

	public Row Find_AddShootableAttackPower(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddShootableAttackPower == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddShootableAttackPower(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddShootableAttackPower == find;});
	}

	public Row Find_AddEvadeDistance(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddEvadeDistance == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddEvadeDistance(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddEvadeDistance == find;});
	}

	/// <summary>
	/// Compares the int loaded from column 42 exactly; any non-zero value in the CSV is kept as
	/// that number, not reduced to a flag.
	/// </summary>
	public Row Find_Pickup(int find)
	{
		return rowList.Find(delegate(Row x) {return x.Pickup == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_Pickup(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.Pickup == find;});
	}

	public Row Find_AddRecoveryHP(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddRecoveryHP == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddRecoveryHP(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddRecoveryHP == find;});
	}

	public Row Find_AddForce(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddForce == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddForce(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddForce == find;});
	}

	public Row Find_AddStability(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddStability == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddStability(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddStability == find;});
	}

	/// <summary>
	/// The last integer column; it uses the same exact-equality and blank-equals-0 rules as the
	/// others.
	/// </summary>
	public Row Find_AddRage(int find)
	{
		return rowList.Find(delegate(Row x) {return x.AddRage == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_AddRage(int find)
	{
		return rowList.FindAll(delegate(Row x) {return x.AddRage == find;});
	}

	/// <summary>
	/// String lookups use exact, case-sensitive equality. Searching for "" matches rows whose cell
	/// here held an empty string.
	/// </summary>
	public Row Find_EffectName(string find)
	{
		return rowList.Find(delegate(Row x) {return x.EffectName == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_EffectName(string find)
	{
		return rowList.FindAll(delegate(Row x) {return x.EffectName == find;});
	}

	/// <summary>
	/// Same rule as Find_EffectName, applied to the column that Load reads just before IconName.
	/// </summary>
	public Row Find_EffectDummyName(string find)
	{
		return rowList.Find(delegate(Row x) {return x.EffectDummyName == find;});
	}

	public System.Collections.Generic.List<Row> FindAll_EffectDummyName(string find)
	{
		return rowList.FindAll(delegate(Row x) {return x.EffectDummyName == find;});
	}

	/// <summary>
	/// Returns the first row with this icon text, or null. No path or extension handling is done,
	/// so the argument must match the stored text character for character.
	/// </summary>
	public Row Find_IconName(string find)
	{
		return rowList.Find(delegate(Row x) {return x.IconName == find;});
	}

	/// <summary>
	/// The last lookup; like every FindAll_ method it returns a fresh, possibly empty list.
	/// </summary>
	public System.Collections.Generic.List<Row> FindAll_IconName(string find)
	{
		return rowList.FindAll(delegate(Row x) {return x.IconName == find;});
	}
	/// <summary>
	/// A plain mutable record whose public fields, read in order, match CSV columns 0 to 49. Type
	/// is column 0 and IconName is column 49. Adding or reordering columns requires the matching
	/// index change in Load.
	/// </summary>
	public class Row {
		/// <summary>
		/// Read from column 0 as raw text and used by Find_Type and FindAll_Type.
		/// </summary>
		public string Type; // 스킬타입
		public string Category; // 정보
		public int Grade; // 등급
		/// <summary>
		/// Column 3, with a blank cell becoming 0.
		/// </summary>
		public int MinValue; // 효과(Min)
		/// <summary>
		/// Column 4, read on its own with no check against MinValue.
		/// </summary>
		public int MaxValue; // 효과(Max)
		public int KeepTime; // 유지시간
		public int AddMaxHP; // 체력증가
		public int AddMaxST; // 기력증가
		public int AddRecoveryST; // 기력회복
		public int DecSpendST; // 기력소모
		public int AddAttackPower; // 공격력증가
		public int AddDefensePower; // 방어력증가
		public int AddCriticalRate; // 치명타확률증가
		public int AddFirePower; // 속성력증가(화)
		public int AddWindPower; // 속성력증가(풍)
		public int AddElectronicPower; // 속성력증가(전)
		public int AddDarknessPower; // 속성력증가(암)
		public int AddFireResist; // 속성력감소저항(화)
		public int AddWindResist; // 속성력감소저항(풍)
		public int AddElectronicResist; // 속성력감소저항(전)
		public int AddDarknessResist; // 속성력감소저항(암)
		public int AddGroggyPower; // 그로기력증가
		public int AddStunPower; // 스턴력증가
		public int AddWeakPower; // 약화력증가
		public int AddPoisonPower; // 중독력증가
		public int AddExplosionPower; // 폭발력증가
		public int AddStunImmune; // 스턴저항증가
		public int AddWeakImmune; // 약화저항증가
		public int AddPoisonImmune; // 중독저항증가
		public int AddExplosionImmune; // 폭발저항증가
		public int UpgradeEvade; // 회피레벨증가
		public int AddGuardLevel; // 가드증가
		public int AddRewardExp; // 보상(경험치)증가
		public int AddRewardGold; // 보상(골드)증가
		public int AddRewardItem; // 보상(아이템)획득
		public int AddRewardTooth; // 보상(치아)획득
		public int AutoRecovery; // 체력, 기력 자동 회복
		/// <summary>
		/// Column 37, stored as an int rather than a bool. Any integer in the cell is kept as
		/// written.
		/// </summary>
		public int Berserker; // 체력 자동 재생
		public int AddMoveSpeed; // 전력질주속도 향상
		public int DecSpecialAttackCoolTime; // 특수공격 쿨타임감소
		public int AddShootableAttackPower; // 원거리 공격력 향상
		public int AddEvadeDistance; // 대기회피 거리
		public int Pickup; // 아이템 자동줍기
		public int AddRecoveryHP; // 체력회복(기력재충전시)
		public int AddForce; // 고출력 공격력 상승
		public int AddStability; // 불안정 강타면역
		public int AddRage; // 분노의 불꽃
		/// <summary>
		/// Columns 47 to 49 are the only text fields after Category. They have no fallback value
		/// for blank cells.
		/// </summary>
		public string EffectName; // 이펙트 파일명
		public string EffectDummyName; // 이펙트 더미명
		public string IconName; // 아이콘 파일명
	}
}
