/*
 * Places a seal stone tied to a monster row. Init keeps the stone only when index names existing
 * monster data; it then pools the stone and gives the parent Mother that monster's tribe. Spawn
 * hands the index to the stone's controller.
 */
using UnityEngine;

namespace Ire
{
	public class SealStoneSpawner : ObjectSpawner
	{
		[SerializeField]	// the seal stone's monster row, set in the scene
		protected int index = -1;

		public override void Init()
		{
			SDataMonster data = null;
			// Both a zero index and an index without monster data remove the spawner object.
			if (index != 0)	// index가 0이면 보스 구간이 아니므로 이 seal stone을 없앤다
			{
				data = SystemDataMgr.Instance.MonsterMgr.Find(index);
				if (data != null)
				{
					SetCachedTransform();
					Pooling();

					mother = GetComponentInParent<Mother>();
					mother.Tribe = data.Tribe;

					SetState(State.Idle);
				}
				else
				{
					Destroy(gameObject);
				}
			}
			else
			{
				Destroy(gameObject);
			}
		}

		public void OnSpawn()
		{
			Spawn();
		}

		public void OnDespawn()
		{
			Despawn();
		}

		public override GameObject Spawn()
		{
			base.Spawn();

			SealStoneController controller = spawned.GetComponentInChildren<SealStoneController>();
			if (controller != null)
			{
				controller.Spawner = this;
				controller.MonsterIndex = index;
				controller.OnSpawned();
			}
			return spawned;
		}
	}
}
