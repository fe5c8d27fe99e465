/*
 * Holds the monster action table parsed from CSV. Load skips the first parsed line and maps each
 * later line's fifteen fields, in order, into a Row. String columns are copied as they are, while
 * the seven numeric columns become ints, with a blank field read as 0. Each Find method returns
 * the first row matching one column and each FindAll method returns all of them. Both work by a
 * linear scan of the list, so results follow CSV order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
  public class SystemData_MonsterActionTable
  {
    /// <summary>
    /// Becomes true only when a Load finishes. A throw from a bad field leaves the old value, while
    /// the rows are already cleared.
    /// </summary>
    bool isLoaded = false;
    public bool IsLoaded()
    {
      return isLoaded;
    }

    /// <summary>
    /// GetRowList returns this list itself, not a copy.
    /// </summary>
    List<Row> rowList = new List<Row>();
    public List<Row> GetRowList()
    {
      return rowList;
    }

    /// <summary>
    /// Field order matches the CSV column order used in Load, index 0 through 14.
    /// </summary>
    public class Row
    {
      public string Key;
      public string Name;
      public string ProjectileName;
      public string Target;
      public string Type;
      public int Angle;
      public int Distance;
      public int Speed;
      public int HoldTime;
      public int NumDot;
      public int Aim;
      public int Stick;
      public string NextAction;
      public string EffectName;
      public string AffectName;
    }

    public void Load(string csv)
    {
      rowList.Clear();
      var lines = C2TPro.CsvParser.Parse(csv);
      for(int i = 1; i < lines.Length; ++i)
      {
        var r = new Row();
        r.Key = lines[i][0];
        r.Name = lines[i][1];
        r.ProjectileName = lines[i][2];
        r.Target = lines[i][3];
        r.Type = lines[i][4];
        // Null or empty fields give 0; anything else goes through Convert.ToInt32. So "45" gives
        // 45, while text such as "4.5" or "abc" throws a FormatException and a value past the int
        // range throws an OverflowException, aborting the whole Load.
        r.Angle = string.IsNullOrEmpty(lines[i][5]) ? 0 : System.Convert.ToInt32(lines[i][5]);
        r.Distance = string.IsNullOrEmpty(lines[i][6]) ? 0 : System.Convert.ToInt32(lines[i][6]);
        r.Speed = string.IsNullOrEmpty(lines[i][7]) ? 0 : System.Convert.ToInt32(lines[i][7]);
        r.HoldTime = string.IsNullOrEmpty(lines[i][8]) ? 0 : System.Convert.ToInt32(lines[i][8]);
        r.NumDot = string.IsNullOrEmpty(lines[i][9]) ? 0 : System.Convert.ToInt32(lines[i][9]);
        r.Aim = string.IsNullOrEmpty(lines[i][10]) ? 0 : System.Convert.ToInt32(lines[i][10]);
        r.Stick = string.IsNullOrEmpty(lines[i][11]) ? 0 : System.Convert.ToInt32(lines[i][11]);
        // These string columns are copied unchanged, unlike the numeric ones, so a blank field is
        // not replaced by any default.
        r.NextAction = lines[i][12];
        r.EffectName = lines[i][13];
        r.AffectName = lines[i][14];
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
      // Only an index at or past Count returns null; a negative index reaches the list indexer,
      // which throws.
      if(rowList.Count <= i)
        return null;
      return rowList[i];
    }
    public Row Find_Key(string find)
    {
      return rowList.Find(x => x.Key == find);
    }
    /// <summary>
    /// FindAll returns a new list, empty when nothing matches, so callers may change it without
    /// touching the table's own list; the Row objects inside are shared.
    /// </summary>
    public List<Row> FindAll_Key(string find)
    {
      return rowList.FindAll(x => x.Key == find);
    }
    public Row Find_Name(string find)
    {
      return rowList.Find(x => x.Name == find);
    }
    public List<Row> FindAll_Name(string find)
    {
      return rowList.FindAll(x => x.Name == find);
    }
    public Row Find_ProjectileName(string find)
    {
      return rowList.Find(x => x.ProjectileName == find);
    }
    public List<Row> FindAll_ProjectileName(string find)
    {
      return rowList.FindAll(x => x.ProjectileName == find);
    }
    public Row Find_Target(string find)
    {
      return rowList.Find(x => x.Target == find);
    }
    public List<Row> FindAll_Target(string find)
    {
      return rowList.FindAll(x => x.Target == find);
    }
    public Row Find_Type(string find)
    {
      return rowList.Find(x => x.Type == find);
    }
    public List<Row> FindAll_Type(string find)
    {
      return rowList.FindAll(x => x.Type == find);
    }
    /// <summary>
    /// Because blank numeric fields load as 0, searching for 0 also matches rows whose field was
    /// left empty in the CSV.
    /// </summary>
    public Row Find_Angle(int find)
    {
      return rowList.Find(x => x.Angle == find);
    }
    public List<Row> FindAll_Angle(int find)
    {
      return rowList.FindAll(x => x.Angle == find);
    }
    public Row Find_Distance(int find)
    {
      return rowList.Find(x => x.Distance == find);
    }
    public List<Row> FindAll_Distance(int find)
    {
      return rowList.FindAll(x => x.Distance == find);
    }
    public Row Find_Speed(int find)
    {
      return rowList.Find(x => x.Speed == find);
    }
    public List<Row> FindAll_Speed(int find)
    {
      return rowList.FindAll(x => x.Speed == find);
    }
    public Row Find_HoldTime(int find)
    {
      return rowList.Find(x => x.HoldTime == find);
    }
    public List<Row> FindAll_HoldTime(int find)
    {
      return rowList.FindAll(x => x.HoldTime == find);
    }
    public Row Find_NumDot(int find)
    {
      return rowList.Find(x => x.NumDot == find);
    }
    public List<Row> FindAll_NumDot(int find)
    {
      return rowList.FindAll(x => x.NumDot == find);
    }
    public Row Find_Aim(int find)
    {
      return rowList.Find(x => x.Aim == find);
    }
    public List<Row> FindAll_Aim(int find)
    {
      return rowList.FindAll(x => x.Aim == find);
    }
    public Row Find_Stick(int find)
    {
      return rowList.Find(x => x.Stick == find);
    }
    public List<Row> FindAll_Stick(int find)
    {
      return rowList.FindAll(x => x.Stick == find);
    }
    public Row Find_NextAction(string find)
    {
      return rowList.Find(x => x.NextAction == find);
    }
    public List<Row> FindAll_NextAction(string find)
    {
      return rowList.FindAll(x => x.NextAction == find);
    }
    public Row Find_EffectName(string find)
    {
      return rowList.Find(x => x.EffectName == find);
    }
    public List<Row> FindAll_EffectName(string find)
    {
      return rowList.FindAll(x => x.EffectName == find);
    }
    public Row Find_AffectName(string find)
    {
      return rowList.Find(x => x.AffectName == find);
    }
    public List<Row> FindAll_AffectName(string find)
    {
      return rowList.FindAll(x => x.AffectName == find);
    }
  }
}
