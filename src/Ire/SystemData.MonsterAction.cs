/*
 * Serializable subclass of SystemData_Action that adds no members of its own.
 */
using UnityEngine;
using System;

namespace Ire
{
  [System.Serializable]
  public class SystemData_MonsterAction : SystemData_Action
  {

  }
}
