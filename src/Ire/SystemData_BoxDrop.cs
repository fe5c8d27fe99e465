/*
 * Serializable ScriptableObject asset whose data array holds one SDataBoxDrop per reward, each
 * with box, reward and probability bounds.
 */
using System;
using UnityEngine;

namespace Ire
{   
    [Serializable]
    public class SystemData_BoxDrop : SystemData_Base
    {
        [SerializeField]
        public SDataBoxDrop[] data;
    }
    
	[Serializable]	
	public class SDataBoxDrop
	{
		[SerializeField]
		public int BoxIndex;
		[SerializeField]
		public ItemType RewardType;
		[SerializeField]
		public int RewardIndex;
		[SerializeField]
		public int RewardAmount;	
		[SerializeField]
		public int ProbabilityStart;
		[SerializeField]
		public int ProbabilityEnd;
		
		/// <summary>
		/// Clear has no body, so calling it leaves every field unchanged.
		/// </summary>
		public void Clear()
		{
		}
	}
}
