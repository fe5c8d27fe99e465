/*
 * Unity-serializable container that extends SystemData_Base and holds an array of SDataItemLookup
 * entries.
 */
using System;
using UnityEngine;

namespace Ire {
    [System.Serializable]
    public class SystemData_ItemLookup : SystemData_Base {
        #region Serialize
        [SerializeField]
        public SDataItemLookup[] data;
        #endregion // Serialize
    }
}
