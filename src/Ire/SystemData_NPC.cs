/*
 * Declares serializable containers for per-NPC data. SystemData_NPC holds an array of SDataNPC
 * records. Each record carries a level, integer equipment slot values, drop index and loop count
 * pairs, and a buff typed as SkillType.
 */
using UnityEngine;
using System;

namespace Ire
{
    [Serializable]
    public class SystemData_NPC : SystemData_Base 
    {
        [SerializeField]
        public SDataNPC[] data;
    }

    [Serializable]
    public class SDataNPC
    {
        [SerializeField]
        public int Index;
        [SerializeField]
        public int Level;
        [SerializeField]
        public int Weapon;
        [SerializeField]
        public int Head;
        [SerializeField]
        public int Upper;
        [SerializeField]
        public int Lower;
        [SerializeField]
        public int Gloves;
        [SerializeField]
        public int Boots;
        [SerializeField]
        public int Ring;
        [SerializeField]
        public int Necklace;
        [SerializeField]
        public int Bracelet;
        [SerializeField]
        public int BoxDropIndex;
        [SerializeField]
        public int DropLoopCount;
        [SerializeField]
        public int BonusDropIndex;
        [SerializeField]
        public int BonusDropLoopCount;
        /// <summary>
        /// Unlike the CSV table row in SystemData_NPCTable, which keeps BuffType as a raw string,
        /// this record stores the buff as a SkillType value.
        /// </summary>
        [SerializeField]
        public SkillType Buff;
     
        public void Clear()
        {
        }
    }
    
} //Ire namespace
