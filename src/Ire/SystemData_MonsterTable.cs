/*
 * Holds a monster data table built from CSV text and answers lookups over it. Load parses the text
 * into a jagged array of cells and skips the first row as a header. It turns each later row into a
 * Row by fixed column position and appends it to one shared list, then sets the loaded flag after
 * the loop. Every other member reads that same list: NumRows and GetAt give positional access, and
 * each Find_ and FindAll_ pair scans it in load order for rows whose one field equals the
 * argument. Lookups find nothing until Load has run, and a later Load replaces the rows rather
 * than merging them.
 */
namespace Ire
{
	/// <summary>
	/// Nothing here is static, so each table object keeps its own list of rows and its own loaded
	/// flag and must be loaded on its own.
	/// </summary>
	public class SystemData_MonsterTable
	{
		/// <summary>
		/// Starts false and is set true only after Load has read every row; nothing sets it back to
		/// false, so after one complete load it stays true even if a later Load throws partway.
		/// </summary>
		private bool isLoaded;
		/// <summary>
		/// Rows in CSV order, header excluded. Load clears and refills this same list object, so a
		/// reference obtained from GetRowList before a reload sees the new contents.
		/// </summary>
		private System.Collections.Generic.List<SystemData_MonsterTable.Row> rowList = new System.Collections.Generic.List<SystemData_MonsterTable.Row>();

		/// <summary>
		/// Also true for a CSV holding only a header row, in which case the list is empty, so
		/// callers that need data should check NumRows as well.
		/// </summary>
		public bool IsLoaded()
		{
			return this.isLoaded;
		}
		/// <summary>
		/// Returns the live list, not a copy: adding, removing or reordering through it changes
		/// what NumRows, GetAt and every Find_ method see, including which row a Find_ call returns
		/// first.
		/// </summary>
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> GetRowList()
		{
			return this.rowList;
		}

		/// <summary>
		/// Reads cells by hard-coded position, column 0 through column 45. Integer columns go
		/// through Convert.ToInt32 unless the cell is null or empty, which gives 0, so a blank
		/// Level cell and a cell holding 0 load identically. A non-numeric cell throws
		/// FormatException, a value outside the int range throws OverflowException, and a data row
		/// with fewer than 46 cells throws IndexOutOfRangeException.
		/// </summary>
		public void Load(string csv)
		{
			// Clearing first makes Load a replace, not an append. If a later row throws, the list
			// keeps the rows added before it and this call does not touch isLoaded.
			this.rowList.Clear();
			// The result is used as array[row][column]; an array with zero or one rows produces no
			// Row objects, because the loop starts after row 0.
			string[][] array = C2TPro.CsvParser.Parse(csv);
			// Starting at 1 skips the header line. Example: a header plus three data lines gives
			// an array of length 4, the loop runs for i = 1, 2, 3, and rowList ends with 3 rows at
			// positions 0, 1 and 2.
			for (int i = 1; i < array.Length; i++)
			{
				SystemData_MonsterTable.Row row = new SystemData_MonsterTable.Row();
				// Index is not checked for uniqueness: two rows with the same Index both load, and
				// Find_Index later returns whichever comes first.
				row.Index = ((!string.IsNullOrEmpty(array[i][0])) ? System.Convert.ToInt32(array[i][0]) : 0);
				// String columns are stored as the parser returns them, with no trimming or
				// conversion, so string lookups must match that text exactly.
				row.Name = array[i][1];
				row.Group = array[i][2];
				// Convert.ToInt32 parses with the current culture and allows a leading sign and
				// surrounding whitespace, so " -5 " loads as -5, while "5.0" throws.
				row.Level = ((!string.IsNullOrEmpty(array[i][3])) ? System.Convert.ToInt32(array[i][3]) : 0);
				row.Tribe = array[i][4];
				row.ElementType = array[i][5];
				row.AbnormalType = array[i][6];
				row.GuardLevel = ((!string.IsNullOrEmpty(array[i][7])) ? System.Convert.ToInt32(array[i][7]) : 0);
				row.Force = ((!string.IsNullOrEmpty(array[i][8])) ? System.Convert.ToInt32(array[i][8]) : 0);
				row.Stability = ((!string.IsNullOrEmpty(array[i][9])) ? System.Convert.ToInt32(array[i][9]) : 0);
				row.DecStability = ((!string.IsNullOrEmpty(array[i][10])) ? System.Convert.ToInt32(array[i][10]) : 0);
				row.MaxHP = ((!string.IsNullOrEmpty(array[i][11])) ? System.Convert.ToInt32(array[i][11]) : 0);
				row.AttackPower = ((!string.IsNullOrEmpty(array[i][12])) ? System.Convert.ToInt32(array[i][12]) : 0);
				row.ElementPower = ((!string.IsNullOrEmpty(array[i][13])) ? System.Convert.ToInt32(array[i][13]) : 0);
				row.AbnormalPower = ((!string.IsNullOrEmpty(array[i][14])) ? System.Convert.ToInt32(array[i][14]) : 0);
				row.DefensePower = ((!string.IsNullOrEmpty(array[i][15])) ? System.Convert.ToInt32(array[i][15]) : 0);
				row.DefenseLevel = ((!string.IsNullOrEmpty(array[i][16])) ? System.Convert.ToInt32(array[i][16]) : 0);
				row.CriticalRate = ((!string.IsNullOrEmpty(array[i][17])) ? System.Convert.ToInt32(array[i][17]) : 0);
				row.FireResist = ((!string.IsNullOrEmpty(array[i][18])) ? System.Convert.ToInt32(array[i][18]) : 0);
				row.WindResist = ((!string.IsNullOrEmpty(array[i][19])) ? System.Convert.ToInt32(array[i][19]) : 0);
				row.ElectronicResist = ((!string.IsNullOrEmpty(array[i][20])) ? System.Convert.ToInt32(array[i][20]) : 0);
				row.DarknessResist = ((!string.IsNullOrEmpty(array[i][21])) ? System.Convert.ToInt32(array[i][21]) : 0);
				row.GroggyResist = ((!string.IsNullOrEmpty(array[i][22])) ? System.Convert.ToInt32(array[i][22]) : 0);
				// The Affect columns at 23, 25, 27, 29 and 31 are kept as text, while the Resist
				// column just before each of them is converted to int, so the two kinds alternate
				// from column 22 to column 31.
				row.GroggyAffect = array[i][23];
				row.StunResist = ((!string.IsNullOrEmpty(array[i][24])) ? System.Convert.ToInt32(array[i][24]) : 0);
				row.StunAffect = array[i][25];
				row.WeakResist = ((!string.IsNullOrEmpty(array[i][26])) ? System.Convert.ToInt32(array[i][26]) : 0);
				row.WeakAffect = array[i][27];
				row.PoisonResist = ((!string.IsNullOrEmpty(array[i][28])) ? System.Convert.ToInt32(array[i][28]) : 0);
				row.PoisonAffect = array[i][29];
				row.ExplosionResist = ((!string.IsNullOrEmpty(array[i][30])) ? System.Convert.ToInt32(array[i][30]) : 0);
				row.ExplosionAffect = array[i][31];
				// Kept as the int read from column 32, so any integer in the cell is preserved as
				// is, and a blank cell becomes 0.
				row.BackAttackable = ((!string.IsNullOrEmpty(array[i][32])) ? System.Convert.ToInt32(array[i][32]) : 0);
				row.Resource = array[i][33];
				// Columns 34 to 43 form five pairs of an index followed by a loop count, read in
				// the same order the fields are declared in Row; each blank cell becomes 0.
				row.BoxDropIndex = ((!string.IsNullOrEmpty(array[i][34])) ? System.Convert.ToInt32(array[i][34]) : 0);
				row.DropLoopCount = ((!string.IsNullOrEmpty(array[i][35])) ? System.Convert.ToInt32(array[i][35]) : 0);
				row.BonusDropIndex = ((!string.IsNullOrEmpty(array[i][36])) ? System.Convert.ToInt32(array[i][36]) : 0);
				row.BonusDropLoopCount = ((!string.IsNullOrEmpty(array[i][37])) ? System.Convert.ToInt32(array[i][37]) : 0);
				row.Parts1DropIndex = ((!string.IsNullOrEmpty(array[i][38])) ? System.Convert.ToInt32(array[i][38]) : 0);
				row.Parts1DropLoopCount = ((!string.IsNullOrEmpty(array[i][39])) ? System.Convert.ToInt32(array[i][39]) : 0);
				row.Parts2DropIndex = ((!string.IsNullOrEmpty(array[i][40])) ? System.Convert.ToInt32(array[i][40]) : 0);
				row.Parts2DropLoopCount = ((!string.IsNullOrEmpty(array[i][41])) ? System.Convert.ToInt32(array[i][41]) : 0);
				row.Parts3DropIndex = ((!string.IsNullOrEmpty(array[i][42])) ? System.Convert.ToInt32(array[i][42]) : 0);
				row.Parts3DropLoopCount = ((!string.IsNullOrEmpty(array[i][43])) ? System.Convert.ToInt32(array[i][43]) : 0);
				row.Icon = array[i][44];
				row.Localize = array[i][45];
				// The row is appended only after all 46 cells have been read, so a row that throws
				// partway is never added.
				this.rowList.Add(row);
			}
			this.isLoaded = true;
		}

		/// <summary>
		/// Counts data rows only, since Load does not store the header; valid GetAt positions run
		/// from 0 to NumRows() - 1.
		/// </summary>
		public int NumRows()
		{
			return this.rowList.Count;
		}
		/// <summary>
		/// Positions at or past the end return null instead of throwing. Example: with 3 rows,
		/// GetAt(2) returns the last row and GetAt(3) returns null. A negative position passes that
		/// check and reaches the list indexer, which throws ArgumentOutOfRangeException.
		/// </summary>
		public SystemData_MonsterTable.Row GetAt(int i)
		{
			return (this.rowList.Count <= i) ? null : this.rowList[i];
		}
		/// <summary>
		/// Each Find_ method is a linear scan that returns the first matching row in list order, or
		/// null when none match. Each FindAll_ method returns all matches in that order, and
		/// returns an empty list rather than null when none match. Every call walks the whole list,
		/// so lookup time grows with the row count.
		/// </summary>
		public SystemData_MonsterTable.Row Find_Index(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Index == find);
		}
		/// <summary>
		/// Builds a new list on each call, so adding to it or removing from it does not affect the
		/// table, but the Row objects in it are the same instances the table holds and edits to
		/// their fields are shared.
		/// </summary>
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Index(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Index == find);
		}
		/// <summary>
		/// String fields are compared with ==, which is ordinal and case-sensitive, so "Abc" does
		/// not match "abc", and a trailing space in the CSV cell prevents a match.
		/// </summary>
		public SystemData_MonsterTable.Row Find_Name(string find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Name == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Name(string find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Name == find);
		}
		public SystemData_MonsterTable.Row Find_Group(string find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Group == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Group(string find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Group == find);
		}
		/// <summary>
		/// Because blank integer cells load as 0, a search for 0 on any integer field also returns
		/// rows whose cell was empty, not only rows that held a literal 0.
		/// </summary>
		public SystemData_MonsterTable.Row Find_Level(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Level == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Level(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Level == find);
		}
		public SystemData_MonsterTable.Row Find_Tribe(string find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Tribe == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Tribe(string find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Tribe == find);
		}
		public SystemData_MonsterTable.Row Find_ElementType(string find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.ElementType == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_ElementType(string find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.ElementType == find);
		}
		public SystemData_MonsterTable.Row Find_AbnormalType(string find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.AbnormalType == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_AbnormalType(string find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.AbnormalType == find);
		}
		public SystemData_MonsterTable.Row Find_GuardLevel(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.GuardLevel == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_GuardLevel(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.GuardLevel == find);
		}
		public SystemData_MonsterTable.Row Find_Force(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Force == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Force(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Force == find);
		}
		public SystemData_MonsterTable.Row Find_Stability(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Stability == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Stability(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Stability == find);
		}
		public SystemData_MonsterTable.Row Find_DecStability(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.DecStability == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_DecStability(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.DecStability == find);
		}
		public SystemData_MonsterTable.Row Find_MaxHP(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.MaxHP == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_MaxHP(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.MaxHP == find);
		}
		public SystemData_MonsterTable.Row Find_AttackPower(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.AttackPower == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_AttackPower(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.AttackPower == find);
		}
		public SystemData_MonsterTable.Row Find_ElementPower(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.ElementPower == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_ElementPower(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.ElementPower == find);
		}
		public SystemData_MonsterTable.Row Find_AbnormalPower(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.AbnormalPower == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_AbnormalPower(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.AbnormalPower == find);
		}
		public SystemData_MonsterTable.Row Find_DefensePower(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.DefensePower == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_DefensePower(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.DefensePower == find);
		}
		public SystemData_MonsterTable.Row Find_DefenseLevel(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.DefenseLevel == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_DefenseLevel(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.DefenseLevel == find);
		}
		public SystemData_MonsterTable.Row Find_CriticalRate(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.CriticalRate == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_CriticalRate(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.CriticalRate == find);
		}
		public SystemData_MonsterTable.Row Find_FireResist(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.FireResist == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_FireResist(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.FireResist == find);
		}
		public SystemData_MonsterTable.Row Find_WindResist(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.WindResist == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_WindResist(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.WindResist == find);
		}
		public SystemData_MonsterTable.Row Find_ElectronicResist(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.ElectronicResist == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_ElectronicResist(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.ElectronicResist == find);
		}
		public SystemData_MonsterTable.Row Find_DarknessResist(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.DarknessResist == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_DarknessResist(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.DarknessResist == find);
		}
		public SystemData_MonsterTable.Row Find_GroggyResist(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.GroggyResist == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_GroggyResist(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.GroggyResist == find);
		}
		public SystemData_MonsterTable.Row Find_GroggyAffect(string find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.GroggyAffect == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_GroggyAffect(string find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.GroggyAffect == find);
		}
		public SystemData_MonsterTable.Row Find_StunResist(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.StunResist == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_StunResist(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.StunResist == find);
		}
		public SystemData_MonsterTable.Row Find_StunAffect(string find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.StunAffect == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_StunAffect(string find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.StunAffect == find);
		}
		public SystemData_MonsterTable.Row Find_WeakResist(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.WeakResist == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_WeakResist(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.WeakResist == find);
		}
		public SystemData_MonsterTable.Row Find_WeakAffect(string find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.WeakAffect == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_WeakAffect(string find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.WeakAffect == find);
		}
		public SystemData_MonsterTable.Row Find_PoisonResist(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.PoisonResist == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_PoisonResist(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.PoisonResist == find);
		}
		public SystemData_MonsterTable.Row Find_PoisonAffect(string find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.PoisonAffect == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_PoisonAffect(string find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.PoisonAffect == find);
		}
		public SystemData_MonsterTable.Row Find_ExplosionResist(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.ExplosionResist == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_ExplosionResist(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.ExplosionResist == find);
		}
		public SystemData_MonsterTable.Row Find_ExplosionAffect(string find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.ExplosionAffect == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_ExplosionAffect(string find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.ExplosionAffect == find);
		}
		/// <summary>
		/// Matches the stored integer exactly: with a cell of 2, a search for 1 finds nothing,
		/// since no nonzero-means-true test is applied.
		/// </summary>
		public SystemData_MonsterTable.Row Find_BackAttackable(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.BackAttackable == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_BackAttackable(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.BackAttackable == find);
		}
		public SystemData_MonsterTable.Row Find_Resource(string find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Resource == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Resource(string find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Resource == find);
		}
		/// <summary>
		/// Several rows can share one BoxDropIndex, and blank cells all load as 0, so
		/// FindAll_BoxDropIndex is the call to use when every matching row is wanted;
		/// Find_BoxDropIndex returns only the earliest.
		/// </summary>
		public SystemData_MonsterTable.Row Find_BoxDropIndex(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.BoxDropIndex == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_BoxDropIndex(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.BoxDropIndex == find);
		}
		public SystemData_MonsterTable.Row Find_DropLoopCount(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.DropLoopCount == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_DropLoopCount(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.DropLoopCount == find);
		}
		public SystemData_MonsterTable.Row Find_BonusDropIndex(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.BonusDropIndex == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_BonusDropIndex(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.BonusDropIndex == find);
		}
		public SystemData_MonsterTable.Row Find_BonusDropLoopCount(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.BonusDropLoopCount == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_BonusDropLoopCount(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.BonusDropLoopCount == find);
		}
		public SystemData_MonsterTable.Row Find_Parts1DropIndex(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Parts1DropIndex == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Parts1DropIndex(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Parts1DropIndex == find);
		}
		public SystemData_MonsterTable.Row Find_Parts1DropLoopCount(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Parts1DropLoopCount == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Parts1DropLoopCount(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Parts1DropLoopCount == find);
		}
		public SystemData_MonsterTable.Row Find_Parts2DropIndex(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Parts2DropIndex == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Parts2DropIndex(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Parts2DropIndex == find);
		}
		public SystemData_MonsterTable.Row Find_Parts2DropLoopCount(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Parts2DropLoopCount == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Parts2DropLoopCount(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Parts2DropLoopCount == find);
		}
		public SystemData_MonsterTable.Row Find_Parts3DropIndex(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Parts3DropIndex == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Parts3DropIndex(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Parts3DropIndex == find);
		}
		public SystemData_MonsterTable.Row Find_Parts3DropLoopCount(int find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Parts3DropLoopCount == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Parts3DropLoopCount(int find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Parts3DropLoopCount == find);
		}
		public SystemData_MonsterTable.Row Find_Icon(string find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Icon == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Icon(string find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Icon == find);
		}
		public SystemData_MonsterTable.Row Find_Localize(string find)
		{
			return this.rowList.Find((SystemData_MonsterTable.Row x) => x.Localize == find);
		}
		public System.Collections.Generic.List<SystemData_MonsterTable.Row> FindAll_Localize(string find)
		{
			return this.rowList.FindAll((SystemData_MonsterTable.Row x) => x.Localize == find);
		}
		/// <summary>
		/// Load assigns each field from a hard-coded column number, not from declaration order, so
		/// reordering these fields changes nothing, while a new field stays at its default until
		/// Load gets a line for it.
		/// </summary>
		public class Row
		{
			public int Index;

			public string Name;

			public string Group;

			public int Level;

			public string Tribe;

			public string ElementType;

			public string AbnormalType;

			public int GuardLevel;

			public int Force;

			public int Stability;

			public int DecStability;

			public int MaxHP;

			public int AttackPower;

			public int ElementPower;

			public int AbnormalPower;

			public int DefensePower;

			public int DefenseLevel;

			public int CriticalRate;

			public int FireResist;

			public int WindResist;

			public int ElectronicResist;

			public int DarknessResist;

			public int GroggyResist;

			public string GroggyAffect;

			public int StunResist;

			public string StunAffect;

			public int WeakResist;

			public string WeakAffect;

			public int PoisonResist;

			public string PoisonAffect;

			public int ExplosionResist;

			public string ExplosionAffect;

			public int BackAttackable;

			public string Resource;

			public int BoxDropIndex;

			public int DropLoopCount;

			public int BonusDropIndex;

			public int BonusDropLoopCount;

			/// <summary>
			/// Parts1, Parts2 and Parts3 each take two adjacent columns, index then loop count: 38
			/// and 39, 40 and 41, and 42 and 43.
			/// </summary>
			public int Parts1DropIndex;

			public int Parts1DropLoopCount;

			public int Parts2DropIndex;

			public int Parts2DropLoopCount;

			public int Parts3DropIndex;

			public int Parts3DropLoopCount;

			public string Icon;

			/// <summary>
			/// Column 45 is the highest index Load reads, which is why each data row needs at least
			/// 46 cells; any cells beyond it are ignored.
			/// </summary>
			public string Localize;
		}
	}
}
