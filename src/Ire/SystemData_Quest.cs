/*
 * Serializable SystemData_Base subclass whose data array holds SDataQuest entries.
 */
using UnityEngine;

namespace Ire
{
    [System.Serializable]
    public class SystemData_Quest : SystemData_Base
    {
        [SerializeField]
        public SDataQuest[] data;
    }
}
