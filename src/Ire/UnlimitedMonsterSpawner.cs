/*
 * Spawns pooled monsters from a per-quest-level monster table, deferring each spawn through a
 * queue run on the shared scheduler. Init picks the monster for the current quest level and
 * destroys the spawner when none resolves. Spawn queues SpawnCoroutine, which takes a pooled
 * instance, sets its monster index and passes it to the base setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	public class UnlimitedMonsterSpawner : UnlimitedMonsterBaseSpanwner
	{
		protected GameObject monster_prefab = null;

		public int[] monster_index = new int[4];

		protected delegate void SpawnDelegate();
		protected static Queue<SpawnDelegate> spawnQueue = new Queue<SpawnDelegate>();

		public override void Init()
		{
			// Quest level 3 reads monster_index[2]; a zero there means no monster for that level.
			int index = monster_index[GM.QuestLevel - 1];
			if (index != 0)
			{
				SDataMonster monster_data = SystemDataMgr.Instance.MonsterMgr.Find(index);
				if (monster_data != null)
				{
					monster_prefab = ResourcesMgr.LoadResource("Monster/" + monster_data.Resource) as GameObject;
				}
			}

			if (monster_prefab == null)
			{
				Destroy(gameObject);
			}
			else
			{
				base.Init();
			}
		}

		public override GameObject Spawn()
		{
			if (GM.CurProcess == GameMgr.GameProcess.Play)
			{
				spawnQueue.Enqueue(SpawnCoroutine);
				scheduler.StartCoroutine(DeQueueSpawn());
				// Returns spawned as it stands at queuing time; the new monster is assigned only
				// when the queued call runs.
				return spawned;
			}

			return null;
		}

		protected override void SpawnCoroutine()
		{
			spawned = Pools.SpawnMonster(monster_prefab, cachedPosition, cachedRotation);
			if (spawned != null)
			{
				cachedSpawnedTransform = spawned.transform;

				controller = spawned.GetComponent<MonsterController>();
				if (controller != null)
				{
					controller.MonsterIndex = monster_index[GM.QuestLevel - 1];
					controller.OnSpawned();
				}

				base.SpawnCoroutine();
			}
		}

		public override void Despawn()
		{
		}

		protected override void Pooling()
		{
			// 여기서 몬스터가 null이라는 것은
			// GM.QuestLevel - 1 이 대응하는 값이 데이터에 잘못 입력 되어 있다는 의미가 됨.
			// 이 경우에는 pooling할 필요같은게 없으므로 아예 pooling을 생략해야 한다
			if (monster_prefab == null)
			{
				return;
			}
			Pools.AddToMonsterPool(monster_prefab, cachedPosition, cachedRotation);
		}

		protected static IEnumerator DeQueueSpawn()
		{
			// Each started coroutine dequeues one call, and Spawn starts one coroutine per
			// enqueue.
			if (spawnQueue.Count > 0)
			{
				SpawnDelegate spawn = spawnQueue.Dequeue();
				spawn();
				yield return 0;
			}
		}

		protected override void OnDestroy()
		{
			monster_prefab = null;
			base.OnDestroy();
		}
	}
}
