/*
 * Declares the serialized item asset: a ScriptableObject holding an SDataItem array. Each entry
 * carries an item's index, category, type, art and localization names and prices. It also holds
 * upgrade, compose, disassemble, skill, shard slot and transcendence settings, plus nested lookup
 * and ability records. SystemData_ItemAbility is a separate asset type holding an array of
 * SDataItemAbility records.
 */
using System;
using UnityEngine;

namespace Ire
{   
    [Serializable]
    public class SystemData_Item : SystemData_Base
    {
        [SerializeField]
        public SDataItem[] data;
    }
    
	[Serializable]	
	public class SDataItem
	{
		[SerializeField]
		public int Index;
		[SerializeField]
		public ItemCategory Category;
		[SerializeField]
		public ItemType Type;
		[SerializeField]
		public string Group;
		[SerializeField]
		public string SubGroup;
		/// <summary>
		/// String fields initialised to string.Empty start empty on an instance made with new,
		/// while Group and SubGroup have no initialiser and start as null.
		/// </summary>
		[SerializeField]
		public string Prefab = string.Empty;
		[SerializeField]
		public string Texture = string.Empty;
		[SerializeField]
		public string Normal = string.Empty;
		[SerializeField]
		public string IconName = string.Empty;
		[SerializeField]
		public int Grade;
		[SerializeField]
		public int Step;
		[SerializeField]
		public string Localize = string.Empty;
		[SerializeField]
		public int BuyPrice;
		[SerializeField]
		public int SellPrice;
		[SerializeField]
		public int ReforgingSkillPrice;
		[SerializeField]
		public int AddShardSlotPrice;
		[SerializeField]
		public int MaxCount;
		[SerializeField]
		public int MaxGemSocket;
		[SerializeField]
		public int UpgradeExp;
		[SerializeField]
		public int UpgradeIndex;
		[SerializeField]
		public int Compose;
		[SerializeField]
		public int ComposeIndex;
		[SerializeField]
		public int Disassemble;
		[SerializeField]
		public int DisassemblePrice;
		[SerializeField]
		public int DisassembleRewardIndex;
		[SerializeField]
		public int DisassembleRewardAmount;
		[SerializeField]
		public int MinSkillCount;
		[SerializeField]
		public int MaxSkillCount;
		[SerializeField]
		public int RandomSkillIndex;
		[SerializeField]
		public int MinShardSlot;
		[SerializeField]
		public int MaxShardSlot;
		[SerializeField]
		public int LimitShardSlot;
		[SerializeField]
		public int BonusReset;
		[SerializeField]
		public int TranscendenceIndex;
		[SerializeField]
		public int TranscendenceEXP;
		[SerializeField]
		public int TranscendenceGold;
		[SerializeField]
		public int[] ShopBuyIndex;
		[SerializeField]			
		public string[] DropQuestIndex;
		[SerializeField]
		public SDataItemLookup Lookup;
		[SerializeField]
		public SDataItemAbility Ability;
		
		/// <summary>
		/// Clears only the nested Lookup and Ability references; every other field keeps its value.
		/// </summary>
		public void Clear()
		{
			this.Lookup = null;
			this.Ability=null;
		}
	}
    [Serializable]
    public class SystemData_ItemAbility : SystemData_Base
    {
        [SerializeField]
        public SDataItemAbility[] data;
    }
}
