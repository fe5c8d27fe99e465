/*
 * Serializable ScriptableObject asset listing combo attacks, each entry pairing a weapon type and
 * stance flag with an ordered array of Command values.
 */
using System;
using UnityEngine;

namespace Ire
{   
    [Serializable]
    public class SystemData_ComboAttack : SystemData_Base
    {
        [SerializeField]
        public SDataComboAttack[] data;
    }
    
	[Serializable]	
	public class SDataComboAttack
	{
		[SerializeField]
		public ItemType WeaponType;
		[SerializeField]
		public bool Stance;
		[SerializeField]
		public Command[] Combo;
		
		public void Clear()
		{
		}
	}
}
