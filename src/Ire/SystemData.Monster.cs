/*
 * Declares Unity-serializable monster records: SystemData_Monster carries an array of SDataMonster
 * entries, each holding stats, resistances, drop settings, an Ability and string fields such as
 * Resource, Icon and Localize.
 */
using UnityEngine;
using System;

namespace Ire
{
  [System.Serializable]
  public class SystemData_Monster : SystemData_Base
  {

    /// <summary>
    /// Nothing in this class allocates the array.
    /// </summary>
    [SerializeField]
    public SDataMonster[] data;

  }

  [System.Serializable]
  public class SDataMonster
  {

    [SerializeField]
    public int Index;

    [SerializeField]
    public string Name;

    [SerializeField]
    public string Group;

    [SerializeField]
    public int Level;

    [SerializeField]
    public Tribe Tribe;

    [SerializeField]
    public ElementType ElementType;

    [SerializeField]
    public AbnormalType AbnormalType;

    [SerializeField]
    public int GuardLevel;

    [SerializeField]
    public int MaxHP;

    [SerializeField]
    public int GroggyResist;

    [SerializeField]
    public int StunResist;

    [SerializeField]
    public int WeakResist;

    [SerializeField]
    public int PoisonResist;

    [SerializeField]
    public int ExplosionResist;

    [SerializeField]
    public bool BackAttackable;

    [SerializeField]
    public int BoxDropIndex;

    [SerializeField]
    public int DropLoopCount;

    [SerializeField]
    public int BonusDropIndex;

    [SerializeField]
    public int BonusDropLoopCount;

    /// <summary>
    /// PartsDropIndices and PartsLoopCounts are separate arrays; nothing here ties their lengths
    /// together.
    /// </summary>
    [SerializeField]
    public int[] PartsDropIndices;

    [SerializeField]
    public int[] PartsLoopCounts;

    /// <summary>
    /// Created with every instance, so Ability starts non-null until Clear runs.
    /// </summary>
    [SerializeField]
    public Ability Ability = new Ability();

    /// <summary>
    /// The affect and resource strings default to empty rather than null.
    /// </summary>
    [SerializeField]
    public string GroggyAffect = string.Empty;

    [SerializeField]
    public string StunAffect = string.Empty;

    [SerializeField]
    public string WeakAffect = string.Empty;

    [SerializeField]
    public string PoisonAffect = string.Empty;

    [SerializeField]
    public string ExplosionAffect = string.Empty;

    [SerializeField]
    public string Resource = string.Empty;

    [SerializeField]
    public string Icon = string.Empty;

    [SerializeField]
    public string Localize = string.Empty;

    /// <summary>
    /// Only drops the Ability reference; every other field keeps its value, and later reads of
    /// Ability get null.
    /// </summary>
    public void Clear()
    {
      Ability = null;
    }


  }
}
