/*
 * Base for all spawners: holds the spawned object, a cached pose of the spawner's own transform
 * and a simple state value. Init caches the pose and drops the spawner onto the ground. Despawn
 * parks the spawned object under the spawner at its local origin and deactivates it, so it can be
 * reused. The death, damage, combat and summon hooks do nothing here.
 */
using UnityEngine;

namespace Ire
{
	public abstract class Spawner : MonoBehaviour
	{
		public enum State
		{
			None,
			Idle,
			Wait,
			Encounter,
			Patrol,
			Attack,
			End
		}

		protected State curState = State.None;
		protected GameObject spawned = null;

		private GameMgr gm = null;

		protected Transform cachedTransform = null;
		protected Transform cachedSpawnedTransform = null;

		public abstract GameObject Spawn();

		/// <summary>
		/// 스포너의 고유 ID. 게임이 시작되고 난 후에 부여된다
		/// </summary>
		public string UID = string.Empty;

		protected Vector3 cachedPosition = Vector3.zero;
		protected Quaternion cachedRotation = Quaternion.identity;
		protected Vector3 cachedScale = Vector3.zero;
		protected Vector3 targetPosition = Vector3.zero;

		/// <summary>
		/// The game manager is looked up on first use and kept afterwards.
		/// </summary>
		protected GameMgr GM { get { if (gm == null) gm = Util.GetGameManager(); return gm; } }
		public Transform CachedTransform { get { return cachedTransform; } }

		public void SetCachedTransform()
		{
			cachedTransform = transform;
			cachedPosition = cachedTransform.position;
			cachedRotation = cachedTransform.rotation;
			cachedScale = cachedTransform.localScale;
		}

		protected virtual void Awake()
		{
			// Renderer and MeshFilter are removed, so the spawner object itself draws nothing at
			// runtime.
			if (GetComponent<Renderer>() != null)
			{
				Destroy(GetComponent<Renderer>());
			}

			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null)
			{
				Destroy(filter);
			}
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual void Init()
		{
			SetCachedTransform();

			Vector3 pos = cachedTransform.position;

            // Only the transform moves to the ground; cachedPosition keeps the height read before
            // the snap.
            pos = Util.GetGroundContact(pos);
            cachedTransform.position = pos;
		}

		public virtual void Summon(Vector3 pos)
		{
		}

		public virtual void OnSummon(Vector3 pos, string method)
		{
		}

		public virtual void Despawn()
		{
			// Needs a spawned object. PlayerSpawner moves the spawner before calling this, so the
			// parked character sits at the new spot.
			Transform obj = spawned.transform;
			obj.parent = cachedTransform;
			obj.localPosition = Vector3.zero;
			obj.localRotation = Quaternion.identity;

			spawned.SetActive(false);

			targetPosition = Vector3.zero;
		}

		public virtual void OnDie()
		{ }

		public virtual void OnEnd()
		{ }

		public virtual void OnSpawnedDie()
		{ }

		public virtual void OnSpawnedEnd()
		{ }

		public virtual void OnStartCombat()
		{ }

		public virtual void OnDamage(float remain_hp)
		{}

		public virtual void OnSuicide()
		{}

		public virtual void DropBodyParts(BodyParts parts, Vector3 pos)
		{
		}

		protected virtual void Update()
		{ }

		protected virtual void SpawnCoroutine()
		{ }
		public void SetState(State state)
		{
			if (curState == state)
				return;

			curState = state;
		}

		public State GetState()
		{
			return curState;
		}

		public void ResetState()
		{
			SetState(State.None);
		}

	}
}
