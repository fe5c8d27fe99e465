/*
 * Indexes item data by item index for direct lookup. Linear scans filter the items by type, group
 * and category. Initialize empties the table first, so a reload replaces the earlier data.
 */
using System.Collections.Generic;

namespace Ire
{
    /// <summary>
    /// Data Manager of SDataItem.
    /// </summary>
    public class SDataItemMgr
    {
        public Dictionary<int, SDataItem> dataList = new Dictionary<int, SDataItem>();

		public bool Initialize(SDataItem[] item)
		{
			dataList.Clear();

			for (int i = 0, count = item.Length; i < count; ++i)
			{
				SDataItem data = item[i];
				if (dataList.ContainsKey(data.Index))
				{
					// A repeated index stops the load with false, keeping only the items read
					// before it.
					return false;
				}

				dataList.Add(data.Index, data);
			}

			return true;
		}

        public void Clear()
        {
            foreach (SDataItem item in dataList.Values)
            {
                item.Clear();
            }

            dataList.Clear();
        }

		/// <summary>
		/// An index that was not loaded returns null.
		/// </summary>
		public SDataItem Find(int index, bool ignore_error = false)
		{
			SDataItem result = null;
			if (dataList.TryGetValue(index, out result))
			{
				return result;
			}

			return null;
        }

        /// <summary>
        /// Each FindBy method walks every item and returns a new list in dictionary enumeration
        /// order, empty when nothing matches.
        /// </summary>
        public List<SDataItem> FindByType(ItemType type)
        {
	        List<SDataItem> result = new List<SDataItem>();
            foreach (SDataItem item in dataList.Values)
            {
                if (item.Type == type)
                {
                    result.Add(item);
                }
            }
	        return result;
        }

        /// <summary>
        /// Group matching is exact string equality.
        /// </summary>
        public List<SDataItem> FindByGroup(string group)
        {
            List<SDataItem> result = new List<SDataItem>();
            foreach (SDataItem item in dataList.Values)
            {
                if (item.Group == group)
                {
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// An item must match both the group and the category. The overload taking a type likewise
        /// needs both group and type to match.
        /// </summary>
        public List<SDataItem> FindByGroup(string group, ItemCategory category)
        {
            List<SDataItem> result = new List<SDataItem>();
            foreach (SDataItem item in dataList.Values)
            {
                if (item.Category == category && item.Group == group)
                {
                    result.Add(item);
                }
            }
            return result;
        }

        public List<SDataItem> FindByGroup(string group, ItemType type)
        {
            List<SDataItem> result = new List<SDataItem>();
            foreach (SDataItem item in dataList.Values)
            {
                if (item.Type == type && item.Group == group)
                {
                    result.Add(item);
                }
            }
            return result;
        }
    }
}
