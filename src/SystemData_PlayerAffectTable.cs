using UnityEngine;
using System;
using System.Collections.Generic;
using C2TPro;

// 데이터 클래스
public class SystemData_PlayerAffectTable
{
	/// <summary>
	/// One record per data line of the sheet; field order mirrors column order 0 to 22 as read by
	/// Load, so adding or moving a column means changing both together.
	/// </summary>
	public class Row
	{
		public string Name;
		public string Type;
		public string DestructionType;
		public int Fatal;
		public int AttackRate;
		public int ElementRate;
		public int AbnormalRate;
		public int DefenseRate;
		public int NormalAttackLevel;
		public int GuardAttackLevel;
		public int Force;
		public int Rage;
		public int HitAniStep;
		public int PoisonRate;
		public int WeakRate;
		public int ExplosionRate;
		public int Defensible;
		public int Parryable;
		public int HoldTime;
		public int NumDot;
		public int OptimalDistance;
		public string EffectName;
		public string EffectDummyName;
	}
	
	/// <summary>
	/// False until a Load finishes without throwing; nothing here sets it back to false, even when
	/// a later Load fails after clearing the rows.
	/// </summary>
	bool  isLoaded;
	List <Row> rowList = new List <Row>();
	 
	public SystemData_PlayerAffectTable() {
	}
		
	public bool IsLoaded()
	{
		return isLoaded;
	}
		
	/// <summary>
	/// Returns the live internal list, not a copy; callers that add, remove or reorder entries
	/// change what GetAt and every Find method see, and a later Load clears the same list under
	/// them.
	/// </summary>
	public List <Row> GetRowList()
	{
		return rowList;
	}
		
	public void Load( string csv)
	{	
		// Clearing first makes each Load replace the table rather than append to it, so calling
		// Load twice leaves only the second text's rows.
		rowList.Clear();
	
		string[][] grid = CsvParser.Parse( csv);
				
		// Row 0 of the grid is skipped as the header, so data starts at grid[1]. An empty grid or
		// one holding only the header leaves the list empty but still marks the table loaded.
		for( int i = 1 ; i < grid.Length ; i++)
		{
			Row row = new Row();
							
			// Every data row must have at least 23 cells, indexes 0 to 22; a shorter row throws
			// IndexOutOfRangeException partway through the loop, leaving the rows read so far in
			// the list and isLoaded unchanged.
			row.Name = grid[ i][ 0];
			row.Type = grid[ i][ 1];
			row.DestructionType = grid[ i][ 2];
			// An empty or null cell becomes 0, so a blank cell and a literal "0" cannot be told
			// apart afterwards. Any other text must parse as a whole Int32: "1.5", " 3" with stray
			// letters, or a value above 2147483647 makes Convert.ToInt32 throw and stops the load.
			row.Fatal = string.IsNullOrEmpty( grid[ i][ 3]) ? 0 : Convert.ToInt32( grid[ i][ 3]);
			row.AttackRate = string.IsNullOrEmpty( grid[ i][ 4]) ? 0 : Convert.ToInt32( grid[ i][ 4]);
			row.ElementRate = string.IsNullOrEmpty( grid[ i][ 5]) ? 0 : Convert.ToInt32( grid[ i][ 5]);
			row.AbnormalRate = string.IsNullOrEmpty( grid[ i][ 6]) ? 0 : Convert.ToInt32( grid[ i][ 6]);
			row.DefenseRate = string.IsNullOrEmpty( grid[ i][ 7]) ? 0 : Convert.ToInt32( grid[ i][ 7]);
			row.NormalAttackLevel = string.IsNullOrEmpty( grid[ i][ 8]) ? 0 : Convert.ToInt32( grid[ i][ 8]);
			row.GuardAttackLevel = string.IsNullOrEmpty( grid[ i][ 9]) ? 0 : Convert.ToInt32( grid[ i][ 9]);
			row.Force = string.IsNullOrEmpty( grid[ i][ 10]) ? 0 : Convert.ToInt32( grid[ i][ 10]);
			row.Rage = string.IsNullOrEmpty( grid[ i][ 11]) ? 0 : Convert.ToInt32( grid[ i][ 11]);
			row.HitAniStep = string.IsNullOrEmpty( grid[ i][ 12]) ? 0 : Convert.ToInt32( grid[ i][ 12]);
			row.PoisonRate = string.IsNullOrEmpty( grid[ i][ 13]) ? 0 : Convert.ToInt32( grid[ i][ 13]);
			row.WeakRate = string.IsNullOrEmpty( grid[ i][ 14]) ? 0 : Convert.ToInt32( grid[ i][ 14]);
			row.ExplosionRate = string.IsNullOrEmpty( grid[ i][ 15]) ? 0 : Convert.ToInt32( grid[ i][ 15]);
			row.Defensible = string.IsNullOrEmpty( grid[ i][ 16]) ? 0 : Convert.ToInt32( grid[ i][ 16]);
			row.Parryable = string.IsNullOrEmpty( grid[ i][ 17]) ? 0 : Convert.ToInt32( grid[ i][ 17]);
			row.HoldTime = string.IsNullOrEmpty( grid[ i][ 18]) ? 0 : Convert.ToInt32( grid[ i][ 18]);
			row.NumDot = string.IsNullOrEmpty( grid[ i][ 19]) ? 0 : Convert.ToInt32( grid[ i][ 19]);
			row.OptimalDistance = string.IsNullOrEmpty( grid[ i][ 20]) ? 0 : Convert.ToInt32( grid[ i][ 20]);
			// The two effect columns are copied as raw strings with no empty check, so a blank
			// cell stays empty rather than becoming null, provided the parser returns empty
			// strings.
			row.EffectName = grid[ i][ 21];
			row.EffectDummyName = grid[ i][ 22];
											
			rowList.Add( row);
		}
		
		// Set only after every row parses, so IsLoaded reports true only when the whole grid was
		// read without an exception.
		isLoaded = true;
	}
	
	// 레코드의 총 수를 리턴한다
	public int NumRows()
	{
		return rowList.Count;
	}
		
	// i 번째 인덱스의 레코드를 리턴한다
	public Row GetAt( int i)
	{
		// Only the upper bound is checked, so an index at or past the count returns null, while a
		// negative index still throws ArgumentOutOfRangeException from the list.
		if( rowList.Count <= i)
			return null;
	
		return rowList[ i];
	}
		
	// Name 이 find 인 레코드를 리턴한다
	public Row Find_Name( string find)
	{
		// List.Find returns the first match in file order, or null when nothing matches; with
		// duplicate names the earlier row wins. Matching uses ordinal string equality, so case and
		// surrounding spaces must match exactly.
		return rowList.Find( 
			delegate( Row x){
				return x.Name == find;
			}
		);
	}
		
	// Name 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_Name( string find)
	{
		// FindAll always returns a new list, empty when nothing matches, never null, in file
		// order.
		return rowList.FindAll(
			delegate( Row x){
				return x.Name == find;
			}
		);
	}
		
	// Type 이 find 인 레코드를 리턴한다
	public Row Find_Type( string find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.Type == find;
			}
		);
	}
		
	// Type 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_Type( string find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.Type == find;
			}
		);
	}
		
	// DestructionType 이 find 인 레코드를 리턴한다
	public Row Find_DestructionType( string find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.DestructionType == find;
			}
		);
	}
		
	// DestructionType 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_DestructionType( string find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.DestructionType == find;
			}
		);
	}
		
	// Fatal 이 find 인 레코드를 리턴한다
	public Row Find_Fatal( int find)
	{
		// Because blank cells load as 0, searching for 0 also matches every row whose Fatal cell
		// was left empty; the same holds for every integer column search below.
		return rowList.Find( 
			delegate( Row x){
				return x.Fatal == find;
			}
		);
	}
		
	// Fatal 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_Fatal( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.Fatal == find;
			}
		);
	}
		
	// AttackRate 이 find 인 레코드를 리턴한다
	public Row Find_AttackRate( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.AttackRate == find;
			}
		);
	}
		
	// AttackRate 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_AttackRate( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.AttackRate == find;
			}
		);
	}
		
	// ElementRate 이 find 인 레코드를 리턴한다
	public Row Find_ElementRate( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.ElementRate == find;
			}
		);
	}
		
	// ElementRate 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_ElementRate( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.ElementRate == find;
			}
		);
	}
		
	// AbnormalRate 이 find 인 레코드를 리턴한다
	public Row Find_AbnormalRate( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.AbnormalRate == find;
			}
		);
	}
		
	// AbnormalRate 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_AbnormalRate( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.AbnormalRate == find;
			}
		);
	}
		
	// DefenseRate 이 find 인 레코드를 리턴한다
	public Row Find_DefenseRate( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.DefenseRate == find;
			}
		);
	}
		
	// DefenseRate 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_DefenseRate( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.DefenseRate == find;
			}
		);
	}
		
	// NormalAttackLevel 이 find 인 레코드를 리턴한다
	public Row Find_NormalAttackLevel( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.NormalAttackLevel == find;
			}
		);
	}
		
	// NormalAttackLevel 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_NormalAttackLevel( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.NormalAttackLevel == find;
			}
		);
	}
		
	// GuardAttackLevel 이 find 인 레코드를 리턴한다
	public Row Find_GuardAttackLevel( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.GuardAttackLevel == find;
			}
		);
	}
		
	// GuardAttackLevel 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_GuardAttackLevel( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.GuardAttackLevel == find;
			}
		);
	}
		
	// Force 이 find 인 레코드를 리턴한다
	public Row Find_Force( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.Force == find;
			}
		);
	}
		
	// Force 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_Force( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.Force == find;
			}
		);
	}
		
	// Rage 이 find 인 레코드를 리턴한다
	public Row Find_Rage( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.Rage == find;
			}
		);
	}
		
	// Rage 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_Rage( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.Rage == find;
			}
		);
	}
		
	// HitAniStep 이 find 인 레코드를 리턴한다
	public Row Find_HitAniStep( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.HitAniStep == find;
			}
		);
	}
		
	// HitAniStep 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_HitAniStep( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.HitAniStep == find;
			}
		);
	}
		
	// PoisonRate 이 find 인 레코드를 리턴한다
	public Row Find_PoisonRate( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.PoisonRate == find;
			}
		);
	}
		
	// PoisonRate 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_PoisonRate( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.PoisonRate == find;
			}
		);
	}
		
	// WeakRate 이 find 인 레코드를 리턴한다
	public Row Find_WeakRate( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.WeakRate == find;
			}
		);
	}
		
	// WeakRate 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_WeakRate( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.WeakRate == find;
			}
		);
	}
		
	// ExplosionRate 이 find 인 레코드를 리턴한다
	public Row Find_ExplosionRate( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.ExplosionRate == find;
			}
		);
	}
		
	// ExplosionRate 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_ExplosionRate( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.ExplosionRate == find;
			}
		);
	}
		
	// Defensible 이 find 인 레코드를 리턴한다
	public Row Find_Defensible( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.Defensible == find;
			}
		);
	}
		
	// Defensible 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_Defensible( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.Defensible == find;
			}
		);
	}
		
	// Parryable 이 find 인 레코드를 리턴한다
	public Row Find_Parryable( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.Parryable == find;
			}
		);
	}
		
	// Parryable 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_Parryable( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.Parryable == find;
			}
		);
	}
		
	// HoldTime 이 find 인 레코드를 리턴한다
	public Row Find_HoldTime( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.HoldTime == find;
			}
		);
	}
		
	// HoldTime 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_HoldTime( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.HoldTime == find;
			}
		);
	}
		
	// NumDot 이 find 인 레코드를 리턴한다
	public Row Find_NumDot( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.NumDot == find;
			}
		);
	}
		
	// NumDot 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_NumDot( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.NumDot == find;
			}
		);
	}
		
	// OptimalDistance 이 find 인 레코드를 리턴한다
	public Row Find_OptimalDistance( int find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.OptimalDistance == find;
			}
		);
	}
		
	// OptimalDistance 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_OptimalDistance( int find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.OptimalDistance == find;
			}
		);
	}
		
	// EffectName 이 find 인 레코드를 리턴한다
	public Row Find_EffectName( string find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.EffectName == find;
			}
		);
	}
		
	// EffectName 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_EffectName( string find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.EffectName == find;
			}
		);
	}
		
	// EffectDummyName 이 find 인 레코드를 리턴한다
	public Row Find_EffectDummyName( string find)
	{
		return rowList.Find( 
			delegate( Row x){
				return x.EffectDummyName == find;
			}
		);
	}
		
	// EffectDummyName 이 find 인 모든 레코드를 리턴한다
	public List <Row> FindAll_EffectDummyName( string find)
	{
		return rowList.FindAll(
			delegate( Row x){
				return x.EffectDummyName == find;
			}
		);
	}
}
