/*
 * Turns popup-timing CSV text into Row objects with a Type string and Delay, Duration and Fade
 * floats. These mirror the fields of SDataPopup but keep Type as raw text. Load clears the list,
 * skips the header line, fills rows by column position and then sets the loaded flag. The other
 * members read that same list.
 */
using System.Collections.Generic;
using System;
using C2TPro;

namespace Ire
{
    public class SystemData_PopupTable
    {
        // ========================================
        public class Row
        {
            public string Type;
            public float Delay;
            public float Duration;
            public float Fade;
        }

        // ========================================
        bool isLoaded = false;
        List<Row> rowList = new List<Row>();

        // ========================================
        public bool IsLoaded()
        {
            return isLoaded;
        }

        // ========================================
        public List<Row> GetRowList()
        {
            return rowList;
        }

        // ========================================
        public void Load(string csv)
        {
            rowList.Clear();
            string[][] data = CsvParser.Parse(csv);
            // Index 0 is the header line, so it is skipped.
            for (int i = 1; i < data.Length; ++i)
            {
                Row row = new Row();
                row.Type = data[i][0];
                // Blank cells become 0. Other cells are read by Convert.ToSingle with the current
                // culture's decimal separator, so 0.5 parses as one half only where that separator
                // is a period.
                row.Delay = String.IsNullOrEmpty(data[i][1]) ? 0 : System.Convert.ToSingle(data[i][1]);
                row.Duration = String.IsNullOrEmpty(data[i][2]) ? 0 : System.Convert.ToSingle(data[i][2]);
                row.Fade = String.IsNullOrEmpty(data[i][3]) ? 0 : System.Convert.ToSingle(data[i][3]);
                rowList.Add(row);
            }
            isLoaded = true;
        }

        // ========================================
        public int NumRows()
        {
            return rowList.Count;
        }

        // ========================================
        public Row GetAt(int i)
        {
            // Indices at or past the count return null, but a negative index throws from the list
            // indexer.
            if (rowList.Count <= i)
                return null;
            return rowList[i];
        }

        // ========================================
        public Row Find_Type(string find)
        {
            return rowList.Find(x => x.Type == find);
        }
        public List<Row> FindAll_Type(string find)
        {
            return rowList.FindAll(x => x.Type == find);
        }

        // ========================================
        public Row Find_Delay(float find)
        {
            // Uses exact float equality. Find_Delay(0.5f) matches a cell holding 0.5, while a
            // value computed at runtime can differ in its last bits and match nothing.
            return rowList.Find(x => x.Delay == find);
        }
        public List<Row> FindAll_Delay(float find)
        {
            return rowList.FindAll(x => x.Delay == find);
        }

        // ========================================
        public Row Find_Duration(float find)
        {
            return rowList.Find(x => x.Duration == find);
        }
        public List<Row> FindAll_Duration(float find)
        {
            return rowList.FindAll(x => x.Duration == find);
        }

        // ========================================
        public Row Find_Fade(float find)
        {
            return rowList.Find(x => x.Fade == find);
        }
        /// <summary>
        /// Blank Fade cells were stored as 0, so FindAll_Fade(0) returns them along with explicit
        /// zeros.
        /// </summary>
        public List<Row> FindAll_Fade(float find)
        {
            return rowList.FindAll(x => x.Fade == find);
        }
    }
}
