/*
 * Loads an item ability table from CSV text into Row objects and answers lookups over them. Load
 * parses the text, skips the first row as a header, converts each later row's 27 columns by fixed
 * position, and replaces the contents of the shared row list. IsLoaded reports true only once a
 * Load has finished. Every accessor and Find/FindAll method reads that same list in CSV order, so
 * results reflect the most recent Load. Find variants return the first row whose column equals the
 * argument, or null, and FindAll variants return a new list of all matches, possibly empty.
 */
using System;
using System.Collections.Generic;

namespace Ire {
    public class SystemData_ItemAbilityTable {
        /// <summary>
        /// Starts false and is set true only at the end of a Load that finishes. No member resets
        /// it, so after one completed load it stays true even if a later Load throws partway.
        /// </summary>
        private bool isLoaded = false;
        /// <summary>
        /// Rows in the order they appear in the CSV after the header. Load clears and refills this
        /// same instance rather than replacing it.
        /// </summary>
        private List<Row> rowList = new List<Row>();

        /// <summary>
        /// Creates an empty, unloaded table, and Load must run before any lookup returns rows.
        /// </summary>
        public SystemData_ItemAbilityTable() {
        }

        /// <summary>
        /// Tells callers whether a Load has run to completion. A header-only CSV still counts and
        /// leaves zero rows.
        /// </summary>
        public bool IsLoaded() {
            return isLoaded;
        }

        /// <summary>
        /// 全行リストを取得.
        /// </summary>
        public List<Row> GetRowList() {
            // Returns the internal list itself, not a copy. A caller that adds or removes rows
            // changes what NumRows, GetAt and every Find method see, and a later Load also clears
            // the list the caller holds.
            return this.rowList;
        }

        /// <summary>
        /// Expects text whose first row is a header and whose later rows each have at least 27
        /// cells. A shorter row raises IndexOutOfRangeException at the first missing column.
        /// </summary>
        public void Load(string csv) {
            // Clearing first makes Load a full replacement, so calling it twice with the same text
            // yields the rows once, not duplicated.
            this.rowList.Clear();
            string[][] grid = C2TPro.CsvParser.Parse(csv);
            // Starting at 1 skips the header row. If grid has length 1 (header only), the loop
            // body never runs and the table ends empty.
            for (int i = 1 ; i < grid.Length ; i++) {
                Row row = new Row();
                // Empty cells become 0, and any other text must be an integer. "7" gives 7, while
                // "7.5" or "abc" throws FormatException and stops the load with only the earlier
                // rows added.
                row.Index = string.IsNullOrEmpty(grid[i][0]) ? 0 : Convert.ToInt32(grid[i][0]);
                // Text columns are copied unconverted, so these type names stay strings rather
                // than enum values.
                row.Name = grid[i][1];
                row.ElementType = grid[i][2];
                row.AbnormalType = grid[i][3];
                // Columns 4 to 15 are integer stats read with the same blank-to-0 rule, so a blank
                // cell and an explicit 0 cannot be told apart after loading.
                row.GuardLevel = string.IsNullOrEmpty(grid[i][4]) ? 0 : Convert.ToInt32(grid[i][4]);
                row.Force = string.IsNullOrEmpty(grid[i][5]) ? 0 : Convert.ToInt32(grid[i][5]);
                row.AttackPower = string.IsNullOrEmpty(grid[i][6]) ? 0 : Convert.ToInt32(grid[i][6]);
                row.ElementPower = string.IsNullOrEmpty(grid[i][7]) ? 0 : Convert.ToInt32(grid[i][7]);
                row.AbnormalPower = string.IsNullOrEmpty(grid[i][8]) ? 0 : Convert.ToInt32(grid[i][8]);
                row.CriticalRate = string.IsNullOrEmpty(grid[i][9]) ? 0 : Convert.ToInt32(grid[i][9]);
                row.Stability = string.IsNullOrEmpty(grid[i][10]) ? 0 : Convert.ToInt32(grid[i][10]);
                row.DefensePower = string.IsNullOrEmpty(grid[i][11]) ? 0 : Convert.ToInt32(grid[i][11]);
                row.FireResist = string.IsNullOrEmpty(grid[i][12]) ? 0 : Convert.ToInt32(grid[i][12]);
                row.WindResist = string.IsNullOrEmpty(grid[i][13]) ? 0 : Convert.ToInt32(grid[i][13]);
                row.ElectronicResist = string.IsNullOrEmpty(grid[i][14]) ? 0 : Convert.ToInt32(grid[i][14]);
                row.DarknessResist = string.IsNullOrEmpty(grid[i][15]) ? 0 : Convert.ToInt32(grid[i][15]);
                // Columns 16 to 26 are parsed with Convert.ToSingle, which follows the current
                // culture, so "0.5" reads as 0.5 where the decimal separator is a period. Blank
                // cells give 0.0f.
                row.TcForce = string.IsNullOrEmpty(grid[i][16]) ? 0.0f : Convert.ToSingle(grid[i][16]);
                row.TcAttackPower = string.IsNullOrEmpty(grid[i][17]) ? 0.0f : Convert.ToSingle(grid[i][17]);
                row.TcElementPower = string.IsNullOrEmpty(grid[i][18]) ? 0.0f : Convert.ToSingle(grid[i][18]);
                row.TcAbnormalPower = string.IsNullOrEmpty(grid[i][19]) ? 0.0f : Convert.ToSingle(grid[i][19]);
                row.TcCriticalRate = string.IsNullOrEmpty(grid[i][20]) ? 0.0f : Convert.ToSingle(grid[i][20]);
                row.TcStability = string.IsNullOrEmpty(grid[i][21]) ? 0.0f : Convert.ToSingle(grid[i][21]);
                row.TcDefensePower = string.IsNullOrEmpty(grid[i][22]) ? 0.0f : Convert.ToSingle(grid[i][22]);
                row.TcFireResist = string.IsNullOrEmpty(grid[i][23]) ? 0.0f : Convert.ToSingle(grid[i][23]);
                row.TcWindResist = string.IsNullOrEmpty(grid[i][24]) ? 0.0f : Convert.ToSingle(grid[i][24]);
                row.TcElectronicResist = string.IsNullOrEmpty(grid[i][25]) ? 0.0f : Convert.ToSingle(grid[i][25]);
                row.TcDarknessResist = string.IsNullOrEmpty(grid[i][26]) ? 0.0f : Convert.ToSingle(grid[i][26]);
                // Rows are appended in file order, which is also the order the Find methods
                // search, so the earliest matching line wins.
                this.rowList.Add(row);
            }
            // Reached only when every row converted without an exception.
            this.isLoaded = true;
        }

        /// <summary>
        /// 現在ロードされている行数を返す.
        /// </summary>
        public int NumRows() {
            // Counts data rows only, because the header is never stored, so a CSV of 11 lines
            // yields 10.
            return this.rowList.Count;
        }

        /// <summary>
        /// i番目の行を返す. 現在のロードされている行数未満を指定してください. 
        /// </summary>
        public Row GetAt(int i) {
            // Only the upper bound is checked. With 3 rows, GetAt(3) or larger returns null, while
            // a negative index reaches the List indexer and throws ArgumentOutOfRangeException.
            if (rowList.Count <= i) {
                return null;
            }
            // Index i counts data rows from 0, so GetAt(0) is the first line after the header.
            return rowList[i];
        }

        /// <summary>
        /// Plain holder for one CSV line, with fields in column order: Index, Name and the two type
        /// strings, then the guard level and eleven integer stats, then eleven float Tc values
        /// named after those stats.
        /// </summary>
        public class Row {
            /// <summary>
            /// Not checked for uniqueness, so several rows can share an Index, and blank Index
            /// cells load as 0.
            /// </summary>
            public int Index;
            public string Name;
            public string ElementType;
            public string AbnormalType;
            public int GuardLevel;
            public int Force;
            public int AttackPower;
            public int ElementPower;
            public int AbnormalPower;
            public int CriticalRate;
            public int Stability;
            public int DefensePower;
            public int FireResist;
            public int WindResist;
            public int ElectronicResist;
            public int DarknessResist;
            public float TcForce;
            public float TcAttackPower;
            public float TcElementPower;
            public float TcAbnormalPower;
            public float TcCriticalRate;
            public float TcStability;
            public float TcDefensePower;
            public float TcFireResist;
            public float TcWindResist;
            public float TcElectronicResist;
            public float TcDarknessResist;
        }


        /// <summary>
        /// Indexに一致する最初のRowを取得.
        /// </summary>
        public Row Find_Index(int find) {
            // List.Find scans from the start and returns null when nothing matches, so callers
            // must check before using the row.
            return rowList.Find(x => x.Index == find);
        }

        /// <summary>
        /// Indexに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_Index(int find) {
            // Always returns a new list, empty rather than null when no row matches, and changing
            // it does not alter the table.
            return rowList.FindAll(x => x.Index == find);
        }

        /// <summary>
        /// Nameに一致する最初のRowを取得.
        /// </summary>
        public Row Find_Name(string find) {
            // Uses ordinal, case-sensitive string equality, and a null argument matches only rows
            // whose Name is null.
            return rowList.Find(x => x.Name == find);
        }

        /// <summary>
        /// Nameに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_Name(string find) {
            return rowList.FindAll(x => x.Name == find);
        }

        /// <summary>
        /// ElementTypeに一致する最初のRowを取得.
        /// </summary>
        public Row Find_ElementType(string find) {
            // Compares against the raw CSV text, so the argument must match the cell exactly,
            // including case and spacing.
            return rowList.Find(x => x.ElementType == find);
        }

        /// <summary>
        /// ElementTypeに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_ElementType(string find) {
            return rowList.FindAll(x => x.ElementType == find);
        }

        /// <summary>
        /// AbnormalTypeに一致する最初のRowを取得.
        /// </summary>
        public Row Find_AbnormalType(string find) {
            // AbnormalType is kept as text, so lookups use the CSV spelling rather than an enum
            // value.
            return rowList.Find(x => x.AbnormalType == find);
        }

        /// <summary>
        /// AbnormalTypeに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_AbnormalType(string find) {
            return rowList.FindAll(x => x.AbnormalType == find);
        }

        /// <summary>
        /// GuardLevelに一致する最初のRowを取得.
        /// </summary>
        public Row Find_GuardLevel(int find) {
            // Because blank cells load as 0, searching for 0 also returns rows whose GuardLevel
            // cell was empty.
            return rowList.Find(x => x.GuardLevel == find);
        }

        /// <summary>
        /// GuardLevelに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_GuardLevel(int find) {
            return rowList.FindAll(x => x.GuardLevel == find);
        }

        /// <summary>
        /// Forceに一致する最初のRowを取得.
        /// </summary>
        public Row Find_Force(int find) {
            return rowList.Find(x => x.Force == find);
        }

        /// <summary>
        /// Forceに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_Force(int find) {
            return rowList.FindAll(x => x.Force == find);
        }

        /// <summary>
        /// AttackPowerに一致する最初のRowを取得.
        /// </summary>
        public Row Find_AttackPower(int find) {
            return rowList.Find(x => x.AttackPower == find);
        }

        /// <summary>
        /// AttackPowerに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_AttackPower(int find) {
            return rowList.FindAll(x => x.AttackPower == find);
        }

        /// <summary>
        /// ElementPowerに一致する最初のRowを取得.
        /// </summary>
        public Row Find_ElementPower(int find) {
            return rowList.Find(x => x.ElementPower == find);
        }

        /// <summary>
        /// ElementPowerに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_ElementPower(int find) {
            return rowList.FindAll(x => x.ElementPower == find);
        }

        /// <summary>
        /// AbnormalPowerに一致する最初のRowを取得.
        /// </summary>
        public Row Find_AbnormalPower(int find) {
            return rowList.Find(x => x.AbnormalPower == find);
        }

        /// <summary>
        /// AbnormalPowerに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_AbnormalPower(int find) {
            return rowList.FindAll(x => x.AbnormalPower == find);
        }

        /// <summary>
        /// CriticalRateに一致する最初のRowを取得.
        /// </summary>
        public Row Find_CriticalRate(int find) {
            // Compares the integer column, where fractional values cannot occur because Load
            // rejects non-integer text.
            return rowList.Find(x => x.CriticalRate == find);
        }

        /// <summary>
        /// CriticalRateに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_CriticalRate(int find) {
            return rowList.FindAll(x => x.CriticalRate == find);
        }

        /// <summary>
        /// Stabilityに一致する最初のRowを取得.
        /// </summary>
        public Row Find_Stability(int find) {
            return rowList.Find(x => x.Stability == find);
        }

        /// <summary>
        /// Stabilityに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_Stability(int find) {
            return rowList.FindAll(x => x.Stability == find);
        }

        /// <summary>
        /// DefensePowerに一致する最初のRowを取得.
        /// </summary>
        public Row Find_DefensePower(int find) {
            return rowList.Find(x => x.DefensePower == find);
        }

        /// <summary>
        /// DefensePowerに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_DefensePower(int find) {
            return rowList.FindAll(x => x.DefensePower == find);
        }

        /// <summary>
        /// FireResistに一致する最初のRowを取得.
        /// </summary>
        public Row Find_FireResist(int find) {
            return rowList.Find(x => x.FireResist == find);
        }

        /// <summary>
        /// FireResistに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_FireResist(int find) {
            return rowList.FindAll(x => x.FireResist == find);
        }

        /// <summary>
        /// WindResistに一致する最初のRowを取得.
        /// </summary>
        public Row Find_WindResist(int find) {
            // Linear scan over every row on each call, so each lookup costs time proportional to
            // NumRows.
            return rowList.Find(x => x.WindResist == find);
        }

        /// <summary>
        /// WindResistに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_WindResist(int find) {
            return rowList.FindAll(x => x.WindResist == find);
        }

        /// <summary>
        /// ElectronicResistに一致する最初のRowを取得.
        /// </summary>
        public Row Find_ElectronicResist(int find) {
            return rowList.Find(x => x.ElectronicResist == find);
        }

        /// <summary>
        /// ElectronicResistに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_ElectronicResist(int find) {
            return rowList.FindAll(x => x.ElectronicResist == find);
        }

        /// <summary>
        /// DarknessResistに一致する最初のRowを取得.
        /// </summary>
        public Row Find_DarknessResist(int find) {
            return rowList.Find(x => x.DarknessResist == find);
        }

        /// <summary>
        /// DarknessResistに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_DarknessResist(int find) {
            return rowList.FindAll(x => x.DarknessResist == find);
        }

        /// <summary>
        /// TcForceに一致する最初のRowを取得.
        /// </summary>
        public Row Find_TcForce(float find) {
            // Uses exact float equality. A row loaded from "0.1" matches 0.1f but not a value
            // computed as 0.3f - 0.2f, which lands on the next float up.
            return rowList.Find(x => x.TcForce == find);
        }

        /// <summary>
        /// TcForceに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_TcForce(float find) {
            // Uses the same exact comparison as Find_TcForce. float.NaN never matches, even rows
            // holding NaN, since NaN == NaN is false.
            return rowList.FindAll(x => x.TcForce == find);
        }

        /// <summary>
        /// TcAttackPowerに一致する最初のRowを取得.
        /// </summary>
        public Row Find_TcAttackPower(float find) {
            return rowList.Find(x => x.TcAttackPower == find);
        }

        /// <summary>
        /// TcAttackPowerに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_TcAttackPower(float find) {
            return rowList.FindAll(x => x.TcAttackPower == find);
        }

        /// <summary>
        /// TcElementPowerに一致する最初のRowを取得.
        /// </summary>
        public Row Find_TcElementPower(float find) {
            return rowList.Find(x => x.TcElementPower == find);
        }

        /// <summary>
        /// TcElementPowerに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_TcElementPower(float find) {
            return rowList.FindAll(x => x.TcElementPower == find);
        }

        /// <summary>
        /// TcAbnormalPowerに一致する最初のRowを取得.
        /// </summary>
        public Row Find_TcAbnormalPower(float find) {
            return rowList.Find(x => x.TcAbnormalPower == find);
        }

        /// <summary>
        /// TcAbnormalPowerに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_TcAbnormalPower(float find) {
            return rowList.FindAll(x => x.TcAbnormalPower == find);
        }

        /// <summary>
        /// TcCriticalRateに一致する最初のRowを取得.
        /// </summary>
        public Row Find_TcCriticalRate(float find) {
            return rowList.Find(x => x.TcCriticalRate == find);
        }

        /// <summary>
        /// TcCriticalRateに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_TcCriticalRate(float find) {
            return rowList.FindAll(x => x.TcCriticalRate == find);
        }

        /// <summary>
        /// TcStabilityに一致する最初のRowを取得.
        /// </summary>
        public Row Find_TcStability(float find) {
            return rowList.Find(x => x.TcStability == find);
        }

        /// <summary>
        /// TcStabilityに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_TcStability(float find) {
            return rowList.FindAll(x => x.TcStability == find);
        }

        /// <summary>
        /// TcDefensePowerに一致する最初のRowを取得.
        /// </summary>
        public Row Find_TcDefensePower(float find) {
            return rowList.Find(x => x.TcDefensePower == find);
        }

        /// <summary>
        /// TcDefensePowerに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_TcDefensePower(float find) {
            return rowList.FindAll(x => x.TcDefensePower == find);
        }

        /// <summary>
        /// TcFireResistに一致する最初のRowを取得.
        /// </summary>
        public Row Find_TcFireResist(float find) {
            return rowList.Find(x => x.TcFireResist == find);
        }

        /// <summary>
        /// TcFireResistに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_TcFireResist(float find) {
            return rowList.FindAll(x => x.TcFireResist == find);
        }

        /// <summary>
        /// TcWindResistに一致する最初のRowを取得.
        /// </summary>
        public Row Find_TcWindResist(float find) {
            return rowList.Find(x => x.TcWindResist == find);
        }

        /// <summary>
        /// TcWindResistに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_TcWindResist(float find) {
            return rowList.FindAll(x => x.TcWindResist == find);
        }

        /// <summary>
        /// TcElectronicResistに一致する最初のRowを取得.
        /// </summary>
        public Row Find_TcElectronicResist(float find) {
            return rowList.Find(x => x.TcElectronicResist == find);
        }

        /// <summary>
        /// TcElectronicResistに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_TcElectronicResist(float find) {
            return rowList.FindAll(x => x.TcElectronicResist == find);
        }

        /// <summary>
        /// TcDarknessResistに一致する最初のRowを取得.
        /// </summary>
        public Row Find_TcDarknessResist(float find) {
            return rowList.Find(x => x.TcDarknessResist == find);
        }

        /// <summary>
        /// TcDarknessResistに一致するすべての行をListで取得.
        /// </summary>
        public List<Row> FindAll_TcDarknessResist(float find) {
            // Last of the per-column lookups. Adding a CSV column needs a Row field, a parse line
            // in Load at the next column index and, if wanted, a matching Find/FindAll pair.
            return rowList.FindAll(x => x.TcDarknessResist == find);
        }

    }
}
