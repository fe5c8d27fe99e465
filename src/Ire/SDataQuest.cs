/*
 * Serializable record of one quest. It holds int identifiers and links (Index, PrevIndex,
 * PrevLevel, SubQuest1–3), reward and potion counts, recommended loadout strings, a scene name and
 * an EventFlow list of ints. SystemData_Quest keeps these records in its data array, so Unity
 * serializes them as part of that object.
 */
using UnityEngine;
using System;

namespace Ire
{
    [Serializable]
    public class SDataQuest
    {
        [SerializeField]
        public int Index;

        [SerializeField]
        public int Act;

        [SerializeField]
        public int QuestLevel;

        [SerializeField]
        public QuestType QuestType;

        [SerializeField]
        public int PlayLevel;

        [SerializeField]
        public int PrevIndex;

        [SerializeField]
        public int PrevLevel;

        [SerializeField]
        public int LimitTime;

        [SerializeField]
        public int EXP;

        [SerializeField]
        public int Gold;

        [SerializeField]
        public int Boss;

        [SerializeField]
        public int[] Monsters;

        [SerializeField]
        public int[] DropItems;

        [SerializeField]
        public int RecommendLevel;

        [SerializeField]
        public string[] RecommendAttack;

        [SerializeField]
        public string[] RecommendDefense;

        /// <summary>
        /// CorruptBuff and CompanionBuff are both typed as SkillType, so both take their values
        /// from that one enum.
        /// </summary>
        [SerializeField]
        public SkillType CorruptBuff;

        [SerializeField]
        public SkillType CompanionBuff;

        [SerializeField]
        public int FirstClearReward;

        [SerializeField]
        public bool EnableAutoFight;

        [SerializeField]
        public int RevivePotion;

        [SerializeField]
        public int RecoveryPotion;

        [SerializeField]
        public int ReviveLimit;

        [SerializeField]
        public int[] EventFlow;
        
        /// <summary>
        /// These are three separate int fields rather than an array, so any code that reads them
        /// refers to each one by name.
        /// </summary>
        [SerializeField]
        public int SubQuest1;

        [SerializeField]
        public int SubQuest2;

        [SerializeField]
        public int SubQuest3;

        [SerializeField]
        public string Scene;

        [SerializeField]
        public int RewardItemTableIndex;

        [SerializeField]
        public int RewardItemCount;

        [SerializeField]
        public string[] SectionImages;

        [SerializeField]
        public string[] NaratorInfo;

        [SerializeField]
        public string HuntedName;

        /// <summary>
        /// Clear has an empty body, so calling it leaves every field as it was.
        /// </summary>
        public void Clear()
        {
            
        }
    }
}
