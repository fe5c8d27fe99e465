/*
 * Holds an in-memory table of item rows parsed from CSV text and answers lookups against it. Load
 * empties the list, parses the text with CsvParser, skips the first record, and maps each later
 * record's columns by position into a Row. Empty numeric cells become 0. Each Find_ method returns
 * the first matching row in file order, or null if none matches. Each FindAll_ method returns a
 * new list of every match, which is empty when nothing matches; both kinds scan the whole list
 * linearly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using C2TPro;

namespace Ire
{
    public class SystemData_ItemLookupTable
    {
        /// <summary>
        /// Set to true only when Load reaches its end, and nothing in this class sets it back to
        /// false.
        /// </summary>
        private bool isLoaded = false;

        private List<Row> rowList = new List<Row>();

        public SystemData_ItemLookupTable()
        {
        }

        public bool IsLoaded()
        {
            return isLoaded;
        }

        /// <summary>
        /// Returns the field itself, so changes the caller makes to this list also change what
        /// every lookup sees.
        /// </summary>
        public List<Row> GetRowList()
        {
            return rowList;
        }

        public void Load(string csv)
        {
            // Clearing first makes a second Load replace the rows instead of appending to them.
            rowList.Clear();

            var parser = CsvParser.Parse(csv);
            // Starting at 1 skips record 0, which is treated as the header line.
            for(int i = 1; i < parser.Length; i++)
            {
                Row row = new Row();
                // Null or empty cells become 0, and other cells go through Convert.ToInt32. Text
                // such as "abc" throws FormatException, and values outside the Int32 range throw
                // OverflowException. Columns 0 through 12 are read from every record, so each
                // record needs at least thirteen cells.
                row.Index = string.IsNullOrEmpty(parser[i][0]) ? 0 : Convert.ToInt32(parser[i][0]);
                // String columns are stored as parsed, with no trimming or conversion.
                row.Name = parser[i][1];
                row.ElementType = parser[i][2];
                row.AbnormalType = parser[i][3];
                row.BonusAttackPower = string.IsNullOrEmpty(parser[i][4]) ? 0 : Convert.ToInt32(parser[i][4]);
                row.BonusElementPower = string.IsNullOrEmpty(parser[i][5]) ? 0 : Convert.ToInt32(parser[i][5]);
                row.BonusAbnormalPower = string.IsNullOrEmpty(parser[i][6]) ? 0 : Convert.ToInt32(parser[i][6]);
                row.SkillType1 = parser[i][7];
                row.SkillValue1 = string.IsNullOrEmpty(parser[i][8]) ? 0 : Convert.ToInt32(parser[i][8]);
                row.SkillType2 = parser[i][9];
                row.SkillValue2 = string.IsNullOrEmpty(parser[i][10]) ? 0 : Convert.ToInt32(parser[i][10]);
                row.SkillType3 = parser[i][11];
                row.SkillValue3 = string.IsNullOrEmpty(parser[i][12]) ? 0 : Convert.ToInt32(parser[i][12]);
                rowList.Add(row);
            }

            // Reached only if every record converted; an exception above leaves the rows added so
            // far in the list, and this flag is not updated.
            isLoaded = true;
        }

        public int NumRows()
        {
            return rowList.Count;
        }

        public Row GetAt(int i)
        {
            // Only the upper bound is checked. With 3 rows, GetAt(3) returns null, but GetAt(-1)
            // reaches the indexer and throws ArgumentOutOfRangeException.
            if(rowList.Count <= i) return null;
            return rowList[i];
        }

        public Row Find_Index(int find)
        {
            // Rows whose Index cell was blank were loaded as 0, so Find_Index(0) can return them;
            // use FindAll_Index to see duplicates.
            return rowList.Find(x => x.Index == find);
        }

        public List<Row> FindAll_Index(int find)
        {
            return rowList.FindAll(x => x.Index == find);
        }

        public Row Find_Name(string find)
        {
            // String lookups use ==, an ordinal, case-sensitive comparison, so "Sword" does not
            // match "sword".
            return rowList.Find(x => x.Name == find);
        }

        public List<Row> FindAll_Name(string find)
        {
            return rowList.FindAll(x => x.Name == find);
        }

        public Row Find_ElementType(string find)
        {
            return rowList.Find(x => x.ElementType == find);
        }

        public List<Row> FindAll_ElementType(string find)
        {
            return rowList.FindAll(x => x.ElementType == find);
        }

        public Row Find_AbnormalType(string find)
        {
            return rowList.Find(x => x.AbnormalType == find);
        }

        public List<Row> FindAll_AbnormalType(string find)
        {
            return rowList.FindAll(x => x.AbnormalType == find);
        }

        /// <summary>
        /// Blank cells in this column load as 0, so searching for 0 also returns rows whose cell
        /// was empty.
        /// </summary>
        public Row Find_BonusAttackPower(int find)
        {
            return rowList.Find(x => x.BonusAttackPower == find);
        }

        public List<Row> FindAll_BonusAttackPower(int find)
        {
            return rowList.FindAll(x => x.BonusAttackPower == find);
        }

        public Row Find_BonusElementPower(int find)
        {
            return rowList.Find(x => x.BonusElementPower == find);
        }

        public List<Row> FindAll_BonusElementPower(int find)
        {
            return rowList.FindAll(x => x.BonusElementPower == find);
        }

        public Row Find_BonusAbnormalPower(int find)
        {
            return rowList.Find(x => x.BonusAbnormalPower == find);
        }

        public List<Row> FindAll_BonusAbnormalPower(int find)
        {
            return rowList.FindAll(x => x.BonusAbnormalPower == find);
        }

        public Row Find_SkillType1(string find)
        {
            return rowList.Find(x => x.SkillType1 == find);
        }

        public List<Row> FindAll_SkillType1(string find)
        {
            return rowList.FindAll(x => x.SkillType1 == find);
        }

        public Row Find_SkillValue1(int find)
        {
            return rowList.Find(x => x.SkillValue1 == find);
        }

        public List<Row> FindAll_SkillValue1(int find)
        {
            return rowList.FindAll(x => x.SkillValue1 == find);
        }

        public Row Find_SkillType2(string find)
        {
            return rowList.Find(x => x.SkillType2 == find);
        }

        public List<Row> FindAll_SkillType2(string find)
        {
            return rowList.FindAll(x => x.SkillType2 == find);
        }

        public Row Find_SkillValue2(int find)
        {
            return rowList.Find(x => x.SkillValue2 == find);
        }

        public List<Row> FindAll_SkillValue2(int find)
        {
            return rowList.FindAll(x => x.SkillValue2 == find);
        }

        public Row Find_SkillType3(string find)
        {
            return rowList.Find(x => x.SkillType3 == find);
        }

        public List<Row> FindAll_SkillType3(string find)
        {
            return rowList.FindAll(x => x.SkillType3 == find);
        }

        public Row Find_SkillValue3(int find)
        {
            return rowList.Find(x => x.SkillValue3 == find);
        }

        public List<Row> FindAll_SkillValue3(int find)
        {
            return rowList.FindAll(x => x.SkillValue3 == find);
        }

        /// <summary>
        /// One CSV record; the fields follow column order 0 through 12 as Load assigns them.
        /// </summary>
        public class Row
        {
            public int Index;
            public string Name;
            public string ElementType;
            public string AbnormalType;
            public int BonusAttackPower;
            public int BonusElementPower;
            public int BonusAbnormalPower;
            public string SkillType1;
            public int SkillValue1;
            public string SkillType2;
            public int SkillValue2;
            public string SkillType3;
            public int SkillValue3;
        }
    }
}
