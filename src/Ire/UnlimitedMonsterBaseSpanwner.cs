using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Monster spawner that regenerates without end. All instances share one static scheduler.
	/// </summary>
	public abstract class UnlimitedMonsterBaseSpanwner : UnlimitedSpawner
	{
		protected MonsterController controller = null;

		static protected CoroutineScheduler scheduler = new CoroutineScheduler();
		static protected bool is_updated_scheduler = false;

		protected Mother mother = null;

		public override void Init()
		{
			mother = GetComponentInParent<Mother>();
			base.Init();

			Pooling();
		}

		protected override void Update()
		{
			// scheduler 객체는 모든 스포너에서 공유하를 하고 1회 만 업데이트 한다
			if (!is_updated_scheduler)
			{
				// The first spawner to run Update in a frame advances the shared scheduler;
				// LateUpdate resets the flag, so it runs once per frame however many spawners
				// exist.
				scheduler.UpdateAllCoroutines(Time.frameCount, Time.time);
				is_updated_scheduler = true;
			}
		}

		protected void LateUpdate()
		{
			is_updated_scheduler = false;
		}

		public virtual void OnAttack()
		{
			SetState(State.Attack);
			// The monster is spawned, then the mother is told this spawner died and ended at once,
			// since the spawner itself never runs out.
			Spawn();

			mother.DieSpawner(this);
			mother.EndSpawner(this);
		}

		public override void OnSuicide()
		{
			// UnlimitedSpawner는 리젠 스포너기 때문에 리젠되는 몹이 따로 존재하진 않는다
			// 필드 보스가 플레이어가 잡기 전에 딴 몹에게 잡혔을 때에만 세이브가 필요 하므로 강제로 이 스포너에 연결 된 몹을
			// 죽은 것으로 알린다
			if (curState != State.None && curState != State.End)
			{
				controller.OnPlayerSuccess();
			}
		}

		protected override void SpawnCoroutine()
		{
			controller = spawned.GetComponent<MonsterController>();
			controller.Spawner = this;	// as MonsterBaseSpawner: the monster reports to this spawner, the HUD reads its state

			List<GameObject> spawner_list = new List<GameObject>();
			spawner_list.Add(gameObject);

			Spawner.State curState = GetState();
			switch (curState)
			{
				case Spawner.State.Attack:
					controller.StartCombat();
					break;
			}

			// The spawner's own object is the only patrol point, so the monster stays around it.
			controller.Patrol(spawner_list.ToArray());
		}

		abstract protected void Pooling();

	}
}
