/*
 * Serializable record for one item lookup entry. It holds an index, three integer bonus values
 * (attack, element, abnormal) and a fixed-size array of skill points, each pairing an integer
 * value with a SkillType. Only data lives here, and Unity serialization fills the fields.
 */
using System;
using UnityEngine;
using Ire;

namespace Ire {
    [System.Serializable]
    public class SDataItemLookup {
        #region Serialize

        /*************************************
         * インデックス
         */
        [SerializeField]
        public int Index;

        /*************************************
         * ボーナス攻撃力
         */
        [SerializeField]
        public int BonusAttackPower;

        /*************************************
         * ボーナス属性力
         */
        [SerializeField]
        public int BonusElementPower;

        /*************************************
         * ボーナス異常力
         */
        [SerializeField]
        public int BonusAbnormalPower;

        /*************************************
         * スキルポイント
         */
        [SerializeField]
        public SkillPoint[] SkillPoints = new SkillPoint[3];

        /*************************************
        * スキルポイント
        */
        [System.Serializable]
        public class SkillPoint {
            [SerializeField]
            public int Value;
            /// <summary>
            /// Defaults to None so a new SkillPoint names no skill until its type is set.
            /// </summary>
            [SerializeField]
            public SkillType Type = SkillType.None;
        }
    }
}
#endregion // Serialize
