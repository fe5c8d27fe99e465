using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Plane Phantom Override Script
	/// When disabled, despawns this object if it was spawned from a pool, otherwise destroys it.
	/// </summary>
	public class DestroyOnDisable : MonoBehaviour 
	{	
		void OnDisable () 
		{
			// determine whether the object is a instantiated one ( fallen monster, decal )
			// destroy existened object
			if(CompareTag(Define.Tag_Particle) == true
				|| CompareTag(Define.Tag_Monster) == true)
			{
				// Only Particle and Monster objects are returned to a pool, and only if a pool
				// spawned them.
				if(Pools.IsSpawned( gameObject ) == true )
				{
					Pools.Despawn( gameObject );
				}
				else
				{
					Destroy(gameObject);
				}
			}
			else
			{
				// Any other tag is always destroyed, even if a pool spawned it.
				Destroy(gameObject);
			}
		}
	}
} // namespace Ire 
