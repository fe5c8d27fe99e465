using UnityEngine;
using System;

namespace Ire
{
  /// <summary>
  /// Adds nothing to SystemData_Affect; it exists so monster affects have a type of their own.
  /// </summary>
  [System.Serializable]
  public class SystemData_MonsterAffect : SystemData_Affect
  {

  }
}
