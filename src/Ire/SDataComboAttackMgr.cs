/*
 * Groups combo attack data by weapon item type. Find returns the whole list for one weapon type in
 * load order, or null when that type has none.
 */
using System.Collections.Generic;

namespace Ire
{
    /// <summary>
    /// Data Manager of SDataComboAttack.
    /// </summary>
    public class SDataComboAttackMgr
    {
        public Dictionary<ItemType, List<SDataComboAttack>> dataList = new Dictionary<ItemType, List<SDataComboAttack>>();

        /// <summary>
        /// Load all data in ComboAttack in SystemData.
        /// </summary>
        /// <returns>True if no duplication, otherwise false</returns>
        public bool Initialize(SDataComboAttack[] array)
        {
            for (int i = 0, count = array.Length; i < count; ++i)
            {
                SDataComboAttack item = array[i];
                // Any number of entries may share a weapon type, so nothing counts as a duplicate
                // and loading always returns true. Unless Clear ran, entries extend the lists left
                // from an earlier load.
                if (dataList.ContainsKey(item.WeaponType))
                {
                    dataList[item.WeaponType].Add(item);
                }
                else
                {
                    dataList.Add(item.WeaponType, new List<SDataComboAttack>() { item });
                }
            }

            return true;
        }

        public void Clear()
        {
            // Each entry is cleared before the table is emptied.
            foreach (List<SDataComboAttack> list in dataList.Values)
            {
                foreach (SDataComboAttack item in list)
                {
                    item.Clear();
                }
            }
            dataList.Clear();
        }

        public List<SDataComboAttack> Find(ItemType weapon_type)
        {
            List<SDataComboAttack> result = null;
            if (dataList.TryGetValue(weapon_type, out result))
            {
                return result;
            }
            return null;
        }
    }
}
