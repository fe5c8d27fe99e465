/*
 * Serializable SystemData_Base subclass whose data array holds SDataPopup entries.
 */
using UnityEngine;

namespace Ire
{
    [System.Serializable]
    public class SystemData_Popup : SystemData_Base
    {
        [SerializeField]
        public SDataPopup[] data;
    }
}
