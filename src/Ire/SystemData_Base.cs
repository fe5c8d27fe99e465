/*
 * Abstract ScriptableObject base from which the serialized SystemData asset classes derive.
 */
using System;
using UnityEngine;

namespace Ire
{   
    [Serializable]
    public abstract class SystemData_Base : ScriptableObject
    {
        protected SystemData_Base() {}
    }
}
