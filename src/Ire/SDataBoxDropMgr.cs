/*
 * Holds drop tables keyed by box index. Drop picks one entry by comparing a random roll with each
 * entry's probability range.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	public class SDataBoxDropMgr
	{
		public Dictionary<int, List<SDataBoxDrop>> dataList = new Dictionary<int, List<SDataBoxDrop>>();

		public bool Initialize(SDataBoxDrop[] array)
		{
			for (int i = 0, count = array.Length; i < count; ++i)
			{
				SDataBoxDrop item = array[i];
				List<SDataBoxDrop> dropTable = null;
				if (dataList.ContainsKey(item.BoxIndex))
				{
					dropTable = dataList[item.BoxIndex];
					dropTable.Add(item);
				}
				else
				{
					dropTable = new List<SDataBoxDrop>();
					dropTable.Add(item);
					dataList.Add(item.BoxIndex, dropTable);
				}
			}

			// Entries with the same box index simply accumulate, so this always reports success.
			return true;
		}

		public void Clear()
		{
			foreach (List<SDataBoxDrop> list in dataList.Values)
			{
				foreach (SDataBoxDrop drop in list)
				{
					drop.Clear();
				}
			}

			dataList.Clear();
		}

		public List<SDataBoxDrop> Find(int index)
		{
			List<SDataBoxDrop> result = null;
			if (dataList.TryGetValue(index, out result))
			{
				return result;
			}
			return null;
		}

		public SDataBoxDrop Drop(int index)
		{
			List<SDataBoxDrop> drops = Find(index);
			if (drops != null)
			{
				// The roll lies in 1 to 9999, and the first range containing it wins. With ranges
				// 1 to 5000 and 5001 to 9999, a roll of 6200 returns the second entry. No covering
				// range, or no table for the box, gives null.
				int random = Random.Range(1, 10000);
				for (int i = 0; i < drops.Count; ++i)
				{
					if (random >= drops[i].ProbabilityStart && random <= drops[i].ProbabilityEnd)
						return drops[i];
				}
			}

			return null;
		}
	}
}
