/*
 * Shared state handling for monster-like spawners, sitting between triggers, a parent Mother and a
 * MonsterController. Trigger methods such as OnAttack or OnPatrol move the spawner out of None and
 * spawn, or switch a live monster into combat. SpawnCoroutine then applies the state to the
 * controller. Damage, death, summons and ending are reported up to Mother. Subclasses supply
 * Pooling, which Init calls after mother is found and the state is reset.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public abstract class MonsterBaseSpawner : ItemBaseSpawner 
	{
		/// <summary>
		/// One scheduler is shared by every monster spawner.
		/// </summary>
		protected static CoroutineScheduler scheduler = new CoroutineScheduler();
		
		protected static bool is_updated_scheduler = false;
		
		public GameObject[] patrolPoints;
		
		protected MonsterController controller = null;
		protected Mother mother = null;
		
		public override void Init()
		{
			mother = GetComponentInParent<Mother>();
			
			base.Init();
			
			Pooling();
		}
		
		protected override void Update()
		{
			// The first spawner to update in a frame ticks the shared scheduler and sets the flag.
			// LateUpdate clears it, so the tick happens once per frame however many spawners
			// exist.
			if(!is_updated_scheduler)
			{
				scheduler.UpdateAllCoroutines(Time.frameCount, Time.time);
				is_updated_scheduler = true;
			}
		}
		
		protected void LateUpdate()
		{
			is_updated_scheduler = false;
		}
				
		protected abstract void Pooling();
		
		public virtual void OnAttack()
		{
			// Ended or encountering spawners ignore attacks. One already in Attack matches no
			// branch below and is left as is.
			if(curState == Spawner.State.End
				|| curState == Spawner.State.Encounter)
			{
				return;
			}
			
			if(curState == Spawner.State.None)
			{
				SetState(Spawner.State.Attack);
				
				Spawn();
			}
			else if(curState == Spawner.State.Idle 
				|| curState == Spawner.State.Wait 
				|| curState == Spawner.State.Patrol)
			{
				if(controller != null)
				{
					controller.StartCombat();
				}

				SetState(Spawner.State.Attack);
			}
		}
		
		public virtual void OnWait()
		{
			if(curState == Spawner.State.End)
			{
				return;
			}
			
			// Only a spawner in None spawns; any other state is left unchanged.
			if(curState == Spawner.State.None)
			{
				SetState(Spawner.State.Wait);
				
				Spawn();
			}
			else if(curState == Spawner.State.Wait)
			{
				return;
			}
		}
		
		public virtual void OnEncounter()
		{
			if(curState == Spawner.State.End)
			{
				return;
			}
			
			if(curState == Spawner.State.None)
			{
				SetState(Spawner.State.Encounter);
				
				Spawn();
			}
			else if(curState == Spawner.State.Encounter)
			{
				return;
			}
		}
		
		public virtual void OnPatrol()
		{
			if(curState == Spawner.State.End)
			{
				return;
			}
			
			if(curState == Spawner.State.None)
			{
				SetState(Spawner.State.Patrol);
				
				Spawn();
			}
			else if(curState == Spawner.State.Patrol)
			{
				return;
			}
		}
					
		public override void OnStartCombat()
		{
			mother.StartCombat();
		}
		
		public override void OnDamage(float remain_hp)
		{
			mother.Hit(remain_hp);
		}

		public override void OnSuicide()
		{
			// Only a spawner that is neither None nor End tells its controller.
			if(curState != Spawner.State.None
				&& curState != Spawner.State.End)
			{
				controller.OnPlayerSuccess();
			}
		}
		
		public override void OnDie()
		{
			mother.SuicideSpawner(this);
		}
		
		public override void Summon(Vector3 pos)
		{
			mother.PlaySummon(pos);
		}
		
		protected override void SpawnCoroutine()
		{
			controller = spawned.GetComponent<MonsterController>();
			controller.Spawner = this;
			
			// Patrol points are passed only in the Patrol state; every other state hands Patrol an
			// empty array.
			List<GameObject> patrols = new List<GameObject>();
				
			switch(curState)
			{
				case Spawner.State.Wait:
					controller.Wait();
					break;
				case Spawner.State.Encounter:
					controller.Encounter();
					break;
				case Spawner.State.Patrol:
					
					if(patrolPoints != null && patrolPoints.Length > 0)
					{
						patrols.AddRange(patrolPoints);
					}
					
					break;
				case Spawner.State.Attack:
					controller.StartCombat();
					break;
			}
			
			// Runs after the state action in every state.
			controller.Patrol(patrols.ToArray());
		}
		
		public override void ItemDrop()
		{
			if(drop_items == null || drop_items.Length == 0)
				return;
			
			// Drops appear where the monster stands, or at the spawner if nothing has spawned yet.
			DropItem drop = DropItem.CreateObject(cachedSpawnedTransform != null ? cachedSpawnedTransform.position : transform.position);
			
			drop.Init(drop_items);
			
			base.ItemDrop();
		}
		
		public override void OnSpawnedDie()
		{
			if(mother != null)
			{
				// Mother hears of the death before the delayed drop is scheduled.
				mother.DieSpawner(this);
			}
						
			base.OnSpawnedDie();
		}
		
		public override void OnSpawnedEnd()
		{
			// Back in None, the spawner can be spawned again by the next trigger.
			SetState(Spawner.State.None);
			Despawn();	
			
			mother.EndSpawner(this);
		}
	}
}
