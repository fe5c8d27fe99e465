/*
 * Spawns pooled monster prefabs chosen per quest level, with spawning deferred through a queue.
 * Init picks the monster and loads its prefab, or removes itself from Mother when none applies;
 * the base Init then calls Pooling to prepare a pool instance. Spawn enqueues SpawnCoroutine on a
 * queue shared by all monster spawners and starts a coroutine on the shared scheduler to run it,
 * so Spawn always returns null. SpawnCoroutine takes an instance from the pool, and Despawn
 * returns it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Ire
{
	public class MonsterSpawner : MonsterBaseSpawner 
	{
		public int[] monster_index = new int[4];
	
		protected int index = -1;
	
		protected GameObject monster_prefab = null;
		
		public GameObject spawnEffectPrefab;
		
		public override void Init()
		{
			// QuestLevel 1 reads monster_index[0].
			index = monster_index[GM.QuestLevel - 1];
			
			mother = GetComponentInParent<Mother>();

			if(index > 0)
			{
				SDataMonster monster_data = SystemDataMgr.Instance.MonsterMgr.Find(index);
				
				if(monster_data != null)
				{
					monster_prefab = ResourcesMgr.LoadResource("Monster/" + monster_data.Resource) as GameObject;
					mother.Tribe = monster_data.Tribe;
				}
			}
			
			// Without a prefab, the spawner unregisters from Mother and destroys itself, skipping
			// base.Init and therefore Pooling.
			if(monster_prefab == null)
			{
				mother.RemoveUnusedSpawner(this);
				
				DestroyImmediate(gameObject);
			}
			else
			{
				base.Init();
			}
		}
				
		public override void OnSummon(Vector3 pos, string method)
		{
			// The position is stored before the state checks, so it stays set even when the summon
			// is ignored.
			targetPosition = pos;
			
			if(curState == Spawner.State.End
				|| curState == Spawner.State.Encounter)
			{
				return;
			}
			
			if(curState == Spawner.State.None)
			{
				// Only these two method names set a state. Any other leaves the state at None, and
				// SpawnCoroutine then spawns nothing.
				switch(method)
				{
					case "OnAttack":
						SetState(Spawner.State.Attack);
						break;
					case "OnEncounter":
						SetState(Spawner.State.Encounter);
						break;					
				}
				
				Spawn();
			}
			else if(curState == Spawner.State.Idle 
				|| curState == Spawner.State.Wait 
				|| curState == Spawner.State.Patrol)
			{
				// In this branch the state becomes Attack only when there is no controller.
				if(controller != null)
				{
					controller.StartCombat();
				}
				else
				{
					SetState(Spawner.State.Attack);
				}
			}			
		}
		
		public override GameObject Spawn()
		{
			if(GM.CurProcess == GameMgr.GameProcess.WaitEnd
				|| GM.CurProcess == GameMgr.GameProcess.End)
			{
				return null;
			}

			// The monster appears only when the scheduler runs DeQueueSpawn, which calls the
			// oldest queued delegate.
			spawnQueue.Enqueue(SpawnCoroutine);		
			
			scheduler.StartCoroutine(DeQueueSpawn());
			
			return null;
		}
		
		protected delegate void SpawnDelegate();
		/// <summary>
		/// Static FIFO shared by every MonsterSpawner: each Spawn adds one entry and each
		/// DeQueueSpawn run removes at most one.
		/// </summary>
		protected static Queue<SpawnDelegate> spawnQueue = new Queue<SpawnDelegate>();
		
		protected override void SpawnCoroutine()
		{
			// If the spawner is already spawned, or back in None by the time the queued call runs,
			// there is nothing to do.
			if(spawned != null)
				return;
			
			if(curState == Spawner.State.None)
				return;
			
			if(targetPosition != Vector3.zero)
			{
				// A summoned monster faces the local player: the rotation looks along player
				// position minus target.
				spawned = Pools.SpawnMonster(monster_prefab, Util.GetGroundContact(targetPosition), Quaternion.LookRotation(GM.LocalPlayer.CachedTransform.position - targetPosition));
			}
			else
			{
				spawned = Pools.SpawnMonster(monster_prefab, Util.GetGroundContact(cachedPosition), cachedRotation);
			}
			
			if(spawned != null)
			{
				cachedSpawnedTransform = spawned.transform;
				
				controller = spawned.GetComponent<MonsterController>();
				
				if(controller != null)
				{
					controller.MonsterIndex = index;
					controller.OnSpawned();
					
					if(spawnEffectPrefab != null)
					{
						controller.CreateParticle(spawnEffectPrefab.transform, string.Empty, false);
					}
				}
				
				// base.SpawnCoroutine re-reads the controller and applies the current state.
				base.SpawnCoroutine();
			}
		}
		
		public override void Despawn()
		{	
			if(controller != null)
			{
				controller.OnDespawned();
			}
			
			if(spawned != null)
			{
				Pools.Despawn(spawned);
			}

			// Clearing spawned lets the next SpawnCoroutine take a fresh instance. Clearing
			// targetPosition returns spawning to the spawner's own pose.
			spawned = null;
			cachedSpawnedTransform = null;
			targetPosition = Vector3.zero;
		}
		
		protected override void Pooling()
		{
			if(monster_prefab == null)
				return;
			
			// Adds one instance to the monster pool during Init and loads its data, then fills the
			// particle pool for the spawn effect.
			Transform spawned = Pools.AddToMonsterPool(monster_prefab, cachedPosition, cachedRotation);
			
			if(spawned != null)
			{
				MonsterController monster = spawned.GetComponent<MonsterController>();
				
				if(monster != null)
				{
					monster.LoadAdditionalData();
					
					if(spawnEffectPrefab != null)
					{
						Pools.AddToParticlePool(monster, spawnEffectPrefab);
					}
				}
			}
		}

		protected static IEnumerator DeQueueSpawn()
		{
			// Each run handles one queued delegate, so spawns run in the order Spawn was called.
			if(spawnQueue.Count > 0)
			{
				SpawnDelegate spawn = spawnQueue.Dequeue();
				
				spawn();
				
				yield return 0;
			}
		}

		protected override void OnDestroy()
		{
			monster_prefab = null;
			spawnEffectPrefab = null;
			
			base.OnDestroy();
		}
	}
}
