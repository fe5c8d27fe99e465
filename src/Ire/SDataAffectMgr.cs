/*
 * Maps affect data by name, one entry per name, for lookup with Find, which gives null for an
 * unknown name.
 */
using System.Collections.Generic;

namespace Ire
{
    /// <summary>
    /// Data Manager of SDataAffect.
    /// </summary>
    public class SDataAffectMgr
    {
        public Dictionary<string, SDataAffect> dataList = new Dictionary<string, SDataAffect>();

        /// <summary>
        /// Load all data in Affect in SystemData.
        /// </summary>
        /// <returns>True if no duplication, otherwise false</returns>
        public bool Initialize(SDataAffect[] array)
        {
            for (int i = 0, count = array.Length; i < count; ++i)
            {
                SDataAffect item = array[i];
                // A repeated name stops the load with false, leaving earlier affects in dataList.
                // The table is not emptied first, so loading again without Clear reports the first
                // name as a duplicate.
                if (dataList.ContainsKey(item.Name))
                {
                    return false;
                }

                dataList.Add(item.Name, item);
            }

            return true;
        }

        public void Clear()
        {
            foreach (SDataAffect affect in dataList.Values)
            {
                affect.Clear();
            }

            dataList.Clear();
        }

        public SDataAffect Find(string name)
        {
            SDataAffect result = null;
            if (dataList.TryGetValue(name, out result))
            {
                return result;
            }
            return null;
        }
    }
}
