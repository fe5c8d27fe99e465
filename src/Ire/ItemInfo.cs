/*
 * Holds an item's data, stack count, identifier and equip slot; UseItem reads the item category
 * but returns false in every case.
 */
namespace Ire
{
	public class ItemInfo
	{
		public SDataItem itemData;
		public int count;
		public long guid = -1;

		public EquipSlot equipSlot = EquipSlot.None;
		
		public ItemInfo(long guid, SDataItem item_data, int _count)
		{
			this.itemData = item_data;
			this.equipSlot = EquipSlot.None;
			this.guid = guid;
			this.count = _count;
		}
		
		public bool UseItem()
		{
			ItemCategory category = itemData.Category;

			return false;
		}
	}
}
