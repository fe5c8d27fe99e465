/*
 * Stores a localization sheet parsed from CSV as rows of four strings and lets callers fetch rows
 * by index or by matching one column. Only Load fills the table, and it discards the previous rows
 * before reading the new text.
 */
using System;
using System.Collections.Generic;
using C2TPro;

namespace Ire
{
	public class SystemData_Localize_FRTable
	{
		private bool isLoaded = false;
		private List<Row> rowList = new List<Row>();

		public SystemData_Localize_FRTable()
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
			rowList.Clear();
			string[][] sarr = C2TPro.CsvParser.Parse(csv);
            // Each parsed line after the first becomes one Row, with fields taken in column order:
            // keyword, name, contents, tooltip.
            for (int i = 1; i < sarr.Length; i++)
            {
				Row row = new Row();
				row.Keyword = sarr[i][0];
				row.Name = sarr[i][1];
				row.Contents = sarr[i][2];
				row.Tooltip = sarr[i][3];
                rowList.Add(row);
            }
			isLoaded=true;
		}

		public int NumRows()
		{
			return rowList.Count;
		}

		public Row GetAt(int i)
		{
			// Only the upper bound is guarded, so callers can probe past the end and test for
			// null.
			if (rowList.Count <= i) return null;
			return rowList[i];
		}

		public Row Find_Keyword(string find)
		{
			return rowList.Find(x => { return x.Keyword == find; });
		}

		public List<Row> FindAll_Keyword(string find)
		{
			return rowList.FindAll(x => { return x.Keyword == find; });
		}




		public Row Find_Name(string find)
		{
			return rowList.Find(x => { return x.Name == find; });
		}

		public List<Row> FindAll_Name(string find)
		{
			return rowList.FindAll(x => { return x.Name == find; });
		}




		public Row Find_Contents(string find)
		{
			// Scans the rows in order and returns the first hit, or null.
			return rowList.Find(x => { return x.Contents == find; });
		}

		public List<Row> FindAll_Contents(string find)
		{
			return rowList.FindAll(x => { return x.Contents == find; });
		}




		public Row Find_Tooltip(string find)
		{
			return rowList.Find(x => { return x.Tooltip == find; });
		}

		public List<Row> FindAll_Tooltip(string find)
		{
			return rowList.FindAll(x => { return x.Tooltip == find; });
		}

		/// <summary>
		/// A plain data holder with public, mutable fields. Rows are shared by reference with any
		/// caller that received them from the table.
		/// </summary>
		public class Row
		{
			public string Keyword;
			public string Name;
			public string Contents;
			public string Tooltip;
		}
	}
}
