/*
 * Turns CSV text of per-level player stats into an in-memory list of Row objects and answers
 * lookups over that list. Load has to run before the other members return anything useful. It
 * clears the list, treats the first parsed line as a header, converts each later line into a Row
 * by column position and sets the loaded flag last. Every query scans the same list in file order:
 * Find_ methods return the first Row whose column equals the argument, and FindAll_ methods return
 * all such rows. The two Exp columns stay strings, while the other fifteen become ints.
 */
using System.Collections.Generic;
using System;
using C2TPro;

namespace Ire
{
    public class SystemData_PlayerTable
    {
        // ========================================
        public class Row
        {
            /// <summary>
            /// One parsed CSV line. The fields follow the column order used in Load, from Level at
            /// column 0 through QuickMaxLevel at column 16.
            /// </summary>
            public int Level;
            /// <summary>
            /// Kept as the raw cell text and never parsed, so Find_Start_Exp and Find_End_Exp match
            /// only on exact string equality.
            /// </summary>
            public string Start_Exp;
            public string End_Exp;
            public int Max_HP;
            public int Max_ST;
            public int Max_ST_Recover;
            public int StunResist;
            public int WeakResist;
            public int PoisonResist;
            public int ExplosionResist;
            public int Force;
            public int Stabililty;
            public int DecStabililty;
            public int RoomMinLevel;
            public int RoomMaxLevel;
            public int QuickMinLevel;
            public int QuickMaxLevel;
        }

        // ========================================
        bool isLoaded = false;
        /// <summary>
        /// Rows in file order, filled only by Load. The isLoaded flag above starts false and is set
        /// only when a Load call has finished every line.
        /// </summary>
        List<Row> rowList = new List<Row>();

        // ========================================
        public bool IsLoaded()
        {
            // True after any completed Load, including one whose CSV held only a header and
            // produced zero rows.
            return isLoaded;
        }

        // ========================================
        public List<Row> GetRowList()
        {
            // Returns the internal list itself rather than a copy. A caller that adds or removes
            // entries changes what every Find and GetAt call sees, and a later Load clears the
            // list under that caller.
            return rowList;
        }

        // ========================================
        public void Load(string csv)
        {
            // Clearing first means Load replaces rather than appends, so calling it twice with the
            // same CSV still leaves a single set of rows.
            rowList.Clear();
            string[][] data = CsvParser.Parse(csv);
            for (int i = 1; i < data.Length; ++i)
            {
                Row row = new Row();
                // Empty or null cells become 0. Other text goes through Convert.ToInt32, which
                // throws FormatException on text such as 12a and OverflowException beyond int
                // range. A line with fewer than 17 cells throws IndexOutOfRangeException at its
                // first missing column.
                row.Level = String.IsNullOrEmpty(data[i][0]) ? 0 : System.Convert.ToInt32(data[i][0]);
                row.Start_Exp = data[i][1];
                row.End_Exp = data[i][2];
                row.Max_HP = String.IsNullOrEmpty(data[i][3]) ? 0 : System.Convert.ToInt32(data[i][3]);
                row.Max_ST = String.IsNullOrEmpty(data[i][4]) ? 0 : System.Convert.ToInt32(data[i][4]);
                row.Max_ST_Recover = String.IsNullOrEmpty(data[i][5]) ? 0 : System.Convert.ToInt32(data[i][5]);
                row.StunResist = String.IsNullOrEmpty(data[i][6]) ? 0 : System.Convert.ToInt32(data[i][6]);
                row.WeakResist = String.IsNullOrEmpty(data[i][7]) ? 0 : System.Convert.ToInt32(data[i][7]);
                row.PoisonResist = String.IsNullOrEmpty(data[i][8]) ? 0 : System.Convert.ToInt32(data[i][8]);
                row.ExplosionResist = String.IsNullOrEmpty(data[i][9]) ? 0 : System.Convert.ToInt32(data[i][9]);
                row.Force = String.IsNullOrEmpty(data[i][10]) ? 0 : System.Convert.ToInt32(data[i][10]);
                row.Stabililty = String.IsNullOrEmpty(data[i][11]) ? 0 : System.Convert.ToInt32(data[i][11]);
                row.DecStabililty = String.IsNullOrEmpty(data[i][12]) ? 0 : System.Convert.ToInt32(data[i][12]);
                row.RoomMinLevel = String.IsNullOrEmpty(data[i][13]) ? 0 : System.Convert.ToInt32(data[i][13]);
                row.RoomMaxLevel = String.IsNullOrEmpty(data[i][14]) ? 0 : System.Convert.ToInt32(data[i][14]);
                row.QuickMinLevel = String.IsNullOrEmpty(data[i][15]) ? 0 : System.Convert.ToInt32(data[i][15]);
                row.QuickMaxLevel = String.IsNullOrEmpty(data[i][16]) ? 0 : System.Convert.ToInt32(data[i][16]);
                rowList.Add(row);
            }
            // Reached only if every line converted. If a conversion throws, the rows added so far
            // stay in rowList and isLoaded keeps its previous value.
            isLoaded = true;
        }

        // ========================================
        public int NumRows()
        {
            // Counts data rows only, because the header line is never added.
            return rowList.Count;
        }

        // ========================================
        public Row GetAt(int i)
        {
            // Only the upper bound is checked. With three rows, GetAt(3) returns null and GetAt(2)
            // returns the last row, but a negative index throws ArgumentOutOfRangeException from
            // the list indexer.
            if (rowList.Count <= i)
                return null;
            return rowList[i];
        }

        // ========================================
        public Row Find_Level(int find)
        {
            // List.Find returns the first row in file order whose Level matches, or null when none
            // does. When two rows share a level, only the earlier one can be reached here.
            return rowList.Find(x => x.Level == find);
        }
        public List<Row> FindAll_Level(int find)
        {
            // FindAll builds a new list, which is empty rather than null when nothing matches.
            // Changing that list does not touch rowList.
            return rowList.FindAll(x => x.Level == find);
        }

        // ========================================
        public Row Find_Start_Exp(string find)
        {
            // Exact, case-sensitive string comparison: a cell written as 0100 is not found by
            // Find_Start_Exp("100").
            return rowList.Find(x => x.Start_Exp == find);
        }
        public List<Row> FindAll_Start_Exp(string find)
        {
            return rowList.FindAll(x => x.Start_Exp == find);
        }

        // ========================================
        public Row Find_End_Exp(string find)
        {
            return rowList.Find(x => x.End_Exp == find);
        }
        public List<Row> FindAll_End_Exp(string find)
        {
            return rowList.FindAll(x => x.End_Exp == find);
        }

        // ========================================
        public Row Find_Max_HP(int find)
        {
            // The remaining int lookups follow the same pattern as Level: Find_ returns the first
            // match or null, and FindAll_ returns every match in file order.
            return rowList.Find(x => x.Max_HP == find);
        }
        public List<Row> FindAll_Max_HP(int find)
        {
            return rowList.FindAll(x => x.Max_HP == find);
        }

        // ========================================
        public Row Find_Max_ST(int find)
        {
            return rowList.Find(x => x.Max_ST == find);
        }
        public List<Row> FindAll_Max_ST(int find)
        {
            return rowList.FindAll(x => x.Max_ST == find);
        }

        // ========================================
        public Row Find_Max_ST_Recover(int find)
        {
            return rowList.Find(x => x.Max_ST_Recover == find);
        }
        public List<Row> FindAll_Max_ST_Recover(int find)
        {
            return rowList.FindAll(x => x.Max_ST_Recover == find);
        }

        // ========================================
        public Row Find_StunResist(int find)
        {
            return rowList.Find(x => x.StunResist == find);
        }
        public List<Row> FindAll_StunResist(int find)
        {
            return rowList.FindAll(x => x.StunResist == find);
        }

        // ========================================
        public Row Find_WeakResist(int find)
        {
            return rowList.Find(x => x.WeakResist == find);
        }
        public List<Row> FindAll_WeakResist(int find)
        {
            return rowList.FindAll(x => x.WeakResist == find);
        }

        // ========================================
        public Row Find_PoisonResist(int find)
        {
            return rowList.Find(x => x.PoisonResist == find);
        }
        public List<Row> FindAll_PoisonResist(int find)
        {
            return rowList.FindAll(x => x.PoisonResist == find);
        }

        // ========================================
        public Row Find_ExplosionResist(int find)
        {
            return rowList.Find(x => x.ExplosionResist == find);
        }
        public List<Row> FindAll_ExplosionResist(int find)
        {
            return rowList.FindAll(x => x.ExplosionResist == find);
        }

        // ========================================
        public Row Find_Force(int find)
        {
            return rowList.Find(x => x.Force == find);
        }
        public List<Row> FindAll_Force(int find)
        {
            return rowList.FindAll(x => x.Force == find);
        }

        // ========================================
        public Row Find_Stabililty(int find)
        {
            return rowList.Find(x => x.Stabililty == find);
        }
        public List<Row> FindAll_Stabililty(int find)
        {
            return rowList.FindAll(x => x.Stabililty == find);
        }

        // ========================================
        public Row Find_DecStabililty(int find)
        {
            return rowList.Find(x => x.DecStabililty == find);
        }
        public List<Row> FindAll_DecStabililty(int find)
        {
            return rowList.FindAll(x => x.DecStabililty == find);
        }

        // ========================================
        public Row Find_RoomMinLevel(int find)
        {
            return rowList.Find(x => x.RoomMinLevel == find);
        }
        public List<Row> FindAll_RoomMinLevel(int find)
        {
            return rowList.FindAll(x => x.RoomMinLevel == find);
        }

        // ========================================
        public Row Find_RoomMaxLevel(int find)
        {
            return rowList.Find(x => x.RoomMaxLevel == find);
        }
        public List<Row> FindAll_RoomMaxLevel(int find)
        {
            return rowList.FindAll(x => x.RoomMaxLevel == find);
        }

        // ========================================
        public Row Find_QuickMinLevel(int find)
        {
            return rowList.Find(x => x.QuickMinLevel == find);
        }
        public List<Row> FindAll_QuickMinLevel(int find)
        {
            return rowList.FindAll(x => x.QuickMinLevel == find);
        }

        // ========================================
        public Row Find_QuickMaxLevel(int find)
        {
            // Blank cells were stored as 0, so Find_QuickMaxLevel(0) also matches rows whose cell
            // was empty, not only those with an explicit 0.
            return rowList.Find(x => x.QuickMaxLevel == find);
        }
        public List<Row> FindAll_QuickMaxLevel(int find)
        {
            return rowList.FindAll(x => x.QuickMaxLevel == find);
        }
    }
}
