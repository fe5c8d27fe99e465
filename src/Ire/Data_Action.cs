/*
 * Holds one action's serialized settings, with SystemData_Action wrapping them as an array. Init
 * turns EffectName into an "ActionEffect/" resource path, loads that prefab once into a private
 * cache and hands it to Pools for the given spawner; GetEffectPrefab reads the cache and Clear
 * empties it.
 */
using UnityEngine;

namespace Ire
{
	[System.Serializable]
	public class SystemData_Action : SystemData_Base
	{
		[SerializeField]
		public SDataAction[] data;
	}

	[System.Serializable]
	public class SDataAction
	{
		[SerializeField]
		public string Key;
		[SerializeField]
		public string Name;
		[SerializeField]
		public string ProjectileName;
		public Target Target;
		[SerializeField]
		public ActionType Type;
		[SerializeField]
		public int Angle;
		[SerializeField]
		public float Distance;
		[SerializeField]
		public float Speed;
		[SerializeField]
		public float HoldTime;
		[SerializeField]
		public int NumDot;
		[SerializeField]
		public bool Aim;
		[SerializeField]
		public float Stick;
		[SerializeField]
		public string NextAction;
		[SerializeField]
		public string EffectName;
		[SerializeField]
		public string AffectName;
		// Private

		private GameObject particlePrefab;

		public void Init( MoveController spawner )
		{
			// Override particle name by Action.
			if( this.EffectName != string.Empty )
			{
				// Only the first Init loads; later calls reuse the cache but still register it
				// with the pool each time.
				if( particlePrefab == null )
				{
					string resPath = Util.AppendString( "ActionEffect/" +  this.EffectName );					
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

		/// <summary>
		/// Null before Init, after Clear, or when loading did not yield a GameObject.
		/// </summary>
		public GameObject GetEffectPrefab() { return particlePrefab; }
	}
}
