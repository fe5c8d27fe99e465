/*
 * Spawns one prebuilt object from a prefab and reports its damage, death and end to the parent
 * Mother. Init fills the cached transform, builds the hidden instance under the spawner, finds
 * Mother and enters Idle. Spawn detaches and shows that same instance. Ending sets End, notifies
 * Mother and deactivates the spawner itself.
 */
using UnityEngine;

namespace Ire
{
	public class ObjectSpawner : Spawner
	{
		protected Mother mother = null;
		
		public GameObject prefab = null;
		
		public override void Init()
		{
			// Pooling reads cachedPosition and cachedTransform, so they are set first.
			SetCachedTransform();
			
			Pooling();
			
			mother = GetComponentInParent<Mother>();
			SetState(Spawner.State.Idle);
		}
		
		protected virtual void Pooling()
		{
			spawned = Instantiate(prefab) as GameObject;
			
			cachedSpawnedTransform = spawned.transform;
			cachedSpawnedTransform.parent = cachedTransform;
			cachedSpawnedTransform.position = cachedPosition;
			cachedSpawnedTransform.rotation = cachedRotation;
			
			spawned.SetActive(false);
		}

		public override GameObject Spawn()
		{
			spawned.SetActive(true);
			
			cachedSpawnedTransform = spawned.transform;
			cachedSpawnedTransform.parent = null;
			cachedSpawnedTransform.position = cachedPosition;
			cachedSpawnedTransform.rotation = cachedRotation;
			
			return spawned;
		}
		
		public override void OnDamage(float remain_hp)
		{
			mother.Hit(remain_hp);
		}

		public override void OnSpawnedDie()
		{
			mother.DieSpawner(this);
		}

		public override void OnSpawnedEnd()
		{
			// End is set before Mother is notified and before the despawn.
			SetState(Spawner.State.End);
			
			mother.EndSpawner(this);
			
			Despawn();
		}
		
		public override void Despawn()
		{
			base.Despawn ();
			
			// Besides the base despawn, the spawner's own object is switched off.
			gameObject.SetActive(false);
		}
	}
}
