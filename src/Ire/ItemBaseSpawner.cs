/*
 * Base for spawners whose object appears and disappears on triggers and may carry drop items.
 * OnIdle spawns from None, and OnHide returns to None and despawns unless the spawner has already
 * ended. A spawned object's death runs ItemDrop half a second later.
 */
using UnityEngine;

namespace Ire
{
	public abstract class ItemBaseSpawner : Spawner 
	{
		protected DropData[] drop_items = null;
		
		public override void Init()
		{
			base.Init();
			
			SetState(Spawner.State.None);
		}
		
		public override GameObject Spawn()
		{
			spawned.SetActive(true);
			
			cachedSpawnedTransform = spawned.transform;
			cachedSpawnedTransform.parent = null;
			// A nonzero targetPosition overrides the spawner's own position.
			cachedSpawnedTransform.position = Util.GetGroundContact(targetPosition != Vector3.zero ? targetPosition : cachedPosition);
			cachedSpawnedTransform.rotation = cachedRotation;
						
			return spawned;
		}
		
		public virtual void OnHide()
		{
			if(curState == Spawner.State.End)
				return;
			
			SetState(Spawner.State.None);
			Despawn();
		}
		
		public virtual void OnIdle()
		{
			if(curState == Spawner.State.None)
			{
				SetState(Spawner.State.Idle);	
				
				Spawn();
			}
		}
		
		public override void OnSpawnedDie()
		{
			Invoke("ItemDrop", 0.5f);
		}

		public override void OnSpawnedEnd()
		{
			Despawn();
		}
		
		public virtual void ItemDrop()
		{
			if(drop_items != null && drop_items.Length > 0)
			{
				drop_items.Initialize();
				// Clearing the array means a second drop does nothing.
				drop_items = null;
			}
		}	
			
		public virtual void SetDropItems(DropData[] data)
		{
			drop_items = data;
		}
	}
}
