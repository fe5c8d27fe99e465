/*
 * Groups action data by key, so Find returns every action sharing that key in load order.
 * Initialize adds to any existing groups and rejects a name repeated within one key. Clear
 * releases each entry before emptying the table.
 */
using System.Collections.Generic;

namespace Ire
{
    /// <summary>
    /// Data Manager of SDataAction.
    /// </summary>
    public class SDataActionMgr
    {
        public Dictionary<string, List<SDataAction>> dataList = new Dictionary<string, List<SDataAction>>();

        /// <summary>
        /// Load all data in Action in SystemData.
        /// </summary>
        /// <returns>True if no duplication, otherwise false</returns>
        public bool Initialize(SDataAction[] array)
        {
            for (int i = 0, count = array.Length; i < count; ++i)
            {
                SDataAction data = array[i];
                List<SDataAction> actionGroup = null;
                // The same name under different keys is allowed; only a repeat within one key
                // counts as a duplicate.
                if (dataList.ContainsKey(data.Key))
                {
                    actionGroup = dataList[data.Key];
                    // check duplicated data
                    for (int p = 0, pCount = actionGroup.Count; p < pCount; ++p)
                    {
                        SDataAction action = actionGroup[p];
                        if (action.Name == data.Name)
                        {							
                            // Loading stops at the first duplicate. Entries read before it stay in
                            // dataList, and the rest are never read.
                            return false;
                        }
                    }
                    actionGroup.Add(data);
                }
                else
                {
                    // A new key gets a one-element list, which later entries with that key extend.
                    actionGroup = new List<SDataAction>();
                    actionGroup.Add(data);
                    dataList.Add(data.Key, actionGroup);
                }
            }
            return true;
        }

        /// <summary>
        /// Remove all data in Action in SystemData.
        /// </summary>
        public void Clear()
        {
            foreach (List<SDataAction> list in dataList.Values)
            {
                foreach (SDataAction data in list)
                {
                    data.Clear();
                }
            }
            dataList.Clear();
        }

        public List<SDataAction> Find(string key)
        {
            List<SDataAction> result = null;
            if (dataList.TryGetValue(key, out result))
            {
                return result;
            }
            // An unknown key gives null, not an empty list.
            return null;
        }
    }
}
