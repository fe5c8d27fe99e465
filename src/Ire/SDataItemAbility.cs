/*
 * Serializable record of one item ability: an index, element and abnormal types, a guard level,
 * eleven float Tc values and a nested Ability object. Unity's serializer fills the public
 * SerializeField fields, and nothing here computes or checks their values.
 */
using UnityEngine;

namespace Ire {
    [System.Serializable]
    public class SDataItemAbility {
        [SerializeField]
        public int Index;
        [SerializeField]
        public ElementType ElementType;
        [SerializeField]
        public AbnormalType AbnormalType;
        [SerializeField]
        public int GuardLevel;
        [SerializeField]
        public float TcForce;
        [SerializeField]
        public float TcAttackPower;
        [SerializeField]
        public float TcElementPower;
        [SerializeField]
        public float TcAbnormalPower;
        [SerializeField]
        public float TcCriticalRate;
        [SerializeField]
        public float TcStability;
        [SerializeField]
        public float TcDefensePower;
        [SerializeField]
        public float TcFireResist;
        [SerializeField]
        public float TcWindResist;
        [SerializeField]
        public float TcElectronicResist;
        [SerializeField]
        public float TcDarknessResist;
        /// <summary>
        /// Initialized inline so a freshly constructed record starts with a non-null Ability
        /// instead of a null reference.
        /// </summary>
        [SerializeField]
        public Ability Ability = new Ability();
    }
}
