/*
 * Holds a localized text table parsed from CSV in the global namespace. Every line after the first
 * becomes a Row of Keyword, Name, Contents and Tooltip, and lookups scan those rows linearly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SystemData_Localize_THTable
{
  bool isLoaded = false;
  public bool IsLoaded()
  {
    return isLoaded;
  }

  List<Row> rowList = new List<Row>();
  public List<Row> GetRowList()
  {
    return rowList;
  }

  public class Row
  {
    public string Keyword;
    public string Name;
    public string Contents;
    public string Tooltip;
  }

  public void Load(string csv)
  {
    rowList.Clear();
    var lines = C2TPro.CsvParser.Parse(csv);
    // The loop starts at 1, so a CSV holding only its first line yields zero rows yet still sets
    // isLoaded.
    for(int i = 1; i < lines.Length; ++i)
    {
      var r = new Row();
      r.Keyword = lines[i][0];
      r.Name = lines[i][1];
      r.Contents = lines[i][2];
      r.Tooltip = lines[i][3];
      rowList.Add(r);
    }

    isLoaded = true;
  }

  public int NumRows()
  {
    return rowList.Count;
  }

  public Row GetAt(int i)
  {
    // A negative index passes this check and throws in the list indexer; only too-large indices
    // give null.
    if(rowList.Count <= i)
      return null;
    return rowList[i];
  }
  public Row Find_Keyword(string find)
  {
    return rowList.Find(x => x.Keyword == find);
  }
  /// <summary>
  /// Load keeps duplicate keywords, so this returns every one of them in file order.
  /// </summary>
  public List<Row> FindAll_Keyword(string find)
  {
    return rowList.FindAll(x => x.Keyword == find);
  }
  public Row Find_Name(string find)
  {
    return rowList.Find(x => x.Name == find);
  }
  public List<Row> FindAll_Name(string find)
  {
    return rowList.FindAll(x => x.Name == find);
  }
  public Row Find_Contents(string find)
  {
    return rowList.Find(x => x.Contents == find);
  }
  public List<Row> FindAll_Contents(string find)
  {
    return rowList.FindAll(x => x.Contents == find);
  }
  public Row Find_Tooltip(string find)
  {
    return rowList.Find(x => x.Tooltip == find);
  }
  public List<Row> FindAll_Tooltip(string find)
  {
    return rowList.FindAll(x => x.Tooltip == find);
  }
}
