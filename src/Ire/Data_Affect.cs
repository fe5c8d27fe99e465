/*
 * Holds one affect's serialized combat settings, with SystemData_Affect wrapping them as an array.
 * Init builds an "AffectEffect/" path from EffectName, loads and caches that prefab, and registers
 * it with the spawner's particle pool; GetEffectPrefab returns the cache and Clear resets it so
 * the next Init loads again.
 */
using UnityEngine;

namespace Ire
{
	[System.Serializable]
	public class SystemData_Affect : SystemData_Base
	{
		[SerializeField]
		public SDataAffect[] data;
	}
	
	[System.Serializable]
	public class SDataAffect
	{
		[SerializeField]
		public string Name;
		[SerializeField]
		public AffectType Type;
		[SerializeField]
		public DestructionType DestructionType;
		[SerializeField]
		public bool Fatal;
		[SerializeField]
		public int AttackRate;
		[SerializeField]
		public int ElementRate;
		[SerializeField]
		public int AbnormalRate;
		[SerializeField]
		public int DefenseRate;
		[SerializeField]
		public int NormalAttackLevel;
		[SerializeField]
		public int GuardAttackLevel;
		[SerializeField]
		public int Force;
		[SerializeField]
		public int Rage;
		[SerializeField]
		public int Hitanistep;
		[SerializeField]
		public int PoisonRate;
		[SerializeField]
		public int WeakRate;
		[SerializeField]
		public int ExplosionRate;
		[SerializeField]
		public bool Defensible;
		[SerializeField]
		public bool Parryable;
		[SerializeField]
		public float HoldTime;
		[SerializeField]
		public int NumDot;
		[SerializeField]
		public float OptimalDistance;
		[SerializeField]
		public string EffectName;
		[SerializeField]
		public string EffectDummyName;
		// Private
		
		private GameObject particlePrefab;
		
		public void Init( MoveController spawner )
		{
			// An empty EffectName means no effect: nothing is loaded and GetEffectPrefab stays
			// null.
			if( this.EffectName != string.Empty )
			{
				if( particlePrefab == null )
				{
					string resPath = Util.AppendString( "AffectEffect/" +  this.EffectName );					
					// The as cast yields null when the loaded object is not a GameObject, so the
					// pool step below is skipped and the next Init tries loading again.
					particlePrefab = ResourcesMgr.LoadResource( resPath ) as GameObject;
				}
				
				if( particlePrefab != null )
				{
					// auto add to pool
					Pools.AddToParticlePool( spawner, particlePrefab );
				}
			}
		}
		
		public void Clear() 
		{ 
			particlePrefab = null; 
		}
		
		public GameObject GetEffectPrefab() { return particlePrefab; }
	}
}
