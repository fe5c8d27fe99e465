/*
 * A serializable set of stats: a 41-slot skill value array read by casting a SkillType to int,
 * plus power, resistance and integer rating fields. Init copies another instance, Clear zeroes
 * every field, and Add and Remove apply another instance field by field. A total can therefore be
 * built from several sources and later lowered again; Buff in this document calls Add when it
 * applies and Remove when it stops.
 */
namespace Ire
{
    using System;
    using UnityEngine;


    /// <summary>
    /// Ability의 요약 설명
    /// </summary>
    [Serializable]
    public class Ability
    {
        /// <summary>
        /// Fixes the skill array length; every loop and GetSkillValue index against it, so any
        /// SkillType whose int value is 41 or more is out of range.
        /// </summary>
        private const int SkillCount = 41;

        [SerializeField]
        public float[] SkillValues;
        [SerializeField]
        public float AttackPower;
        [SerializeField]
        public float ElementPower;
        [SerializeField]
        public float AbnormalPower;
        [SerializeField]
        public float DefensePower;
        [SerializeField]
        public int Force;
        [SerializeField]
        public int Stability;
        [SerializeField]
        public int DecStability;
        [SerializeField]
        public int CriticalRate;
        [SerializeField]
        public float FireResist;
        [SerializeField]
        public float WindResist;
        [SerializeField]
        public float ElectronicResist;
        [SerializeField]
        public float DarknessResist;
        [SerializeField]
        public float Parry;

        public Ability()
        {
            // Each instance gets its own array, and Init, Clear, Add and Remove only write into
            // it, never replace it; the other instance passed in must also hold at least 41
            // entries.
            SkillValues = new float[SkillCount];
        }

        public void Init(Ability info)
        {
            for (int i = 0; i < SkillCount; ++i)
            {
                SkillValues[i] = info.SkillValues[i];
            }

            AttackPower = info.AttackPower;
            ElementPower = info.ElementPower;
            AbnormalPower = info.AbnormalPower;
            DefensePower = info.DefensePower;
            Force = info.Force;
            Stability = info.Stability;
            DecStability = info.DecStability;
            CriticalRate = info.CriticalRate;
            FireResist = info.FireResist;
            WindResist = info.WindResist;
            ElectronicResist = info.ElectronicResist;
            DarknessResist = info.DarknessResist;
            Parry = info.Parry;
        }

        public void Clear()
        {
            for (int i = 0; i < SkillCount; ++i)
            {
                SkillValues[i] = 0;
            }

            AttackPower = 0;
            ElementPower = 0;
            AbnormalPower = 0;
            DefensePower = 0;
            Force = 0;
            Stability = 0;
            DecStability = 0;
            CriticalRate = 0;
            FireResist = 0;
            WindResist = 0;
            ElectronicResist = 0;
            DarknessResist = 0;
            Parry = 0;
        }

        /// <summary>
        /// Accumulates another stat set into this one, e.g. Force 10 plus a source with Force 3
        /// gives 13.
        /// </summary>
        public void Add(Ability info)
        {
            for (int i = 0; i < SkillCount; ++i)
            {
                SkillValues[i] += info.SkillValues[i];
            }

            AttackPower += info.AttackPower;
            ElementPower += info.ElementPower;
            AbnormalPower += info.AbnormalPower;
            DefensePower += info.DefensePower;
            Force += info.Force;
            Stability += info.Stability;
            DecStability += info.DecStability;
            CriticalRate += info.CriticalRate;
            FireResist += info.FireResist;
            WindResist += info.WindResist;
            ElectronicResist += info.ElectronicResist;
            DarknessResist += info.DarknessResist;
            Parry += info.Parry;
        }

        /// <summary>
        /// Exact counterpart of Add: removing the same source after adding it restores Force 13 to
        /// 10, but nothing clamps at zero, so a Remove without a matching Add leaves negative
        /// values.
        /// </summary>
        public void Remove(Ability info)
        {
            for (int i = 0; i < SkillCount; ++i)
            {
                SkillValues[i] -= info.SkillValues[i];
            }

            AttackPower -= info.AttackPower;
            ElementPower -= info.ElementPower;
            AbnormalPower -= info.AbnormalPower;
            DefensePower -= info.DefensePower;
            Force -= info.Force;
            Stability -= info.Stability;
            DecStability -= info.DecStability;
            CriticalRate -= info.CriticalRate;
            FireResist -= info.FireResist;
            WindResist -= info.WindResist;
            ElectronicResist -= info.ElectronicResist;
            DarknessResist -= info.DarknessResist;
            Parry -= info.Parry;
        }

        /// <summary>
        /// Reads the slot at the enum's integer value, e.g. a type valued 5 returns SkillValues[5].
        /// </summary>
        public float GetSkillValue(SkillType type)
        {
            return SkillValues[(int)type];
        }
    }
}
