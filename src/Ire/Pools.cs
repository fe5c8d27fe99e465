/*
 * Keeps static PathologicalGames SpawnPools for particles, monsters and UI, so prefabs are created
 * ahead of time, parked despawned, and later handed out with Spawn and Despawn instead of
 * Instantiate and Destroy. Initialize must run first: it creates a ParticlePool root object plus
 * one monster pool and one UI pool, while Destroy only drops the references. Particle instances
 * are grouped by owner GUID, each GUID getting its own SpawnPool parented under the root and
 * recorded in particlePools. The AddTo methods warm a pool by spawning one instance through
 * AddToPool and despawning it at once; spawning, despawning and lookups route by tag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

namespace Ire
{
	public class Pools
	{
		/// <summary>
		/// Cap given to every new PrefabPool, and the count below which AddToPool calls SpawnNew
		/// rather than the pool's Spawn.
		/// </summary>
		private static int limitAmount = 5;
		/// <summary>
		/// Only a parent for the per-owner particle pools; while it is null the particle methods
		/// return early or fall back to Instantiate and Destroy.
		/// </summary>
		private static GameObject particlePool = null;
		private static SpawnPool monsterPool = null;
		private static SpawnPool uiPool = null;
		private static Dictionary<string, SpawnPool> particlePools = new Dictionary<string, SpawnPool>();

		private static bool useParticlePool = false;

		public static void Initialize()
		{
			// The flag is set true just before the check, so the root is created whenever it is
			// missing, and clearing the map drops pools registered under an earlier root.
			useParticlePool = true;
			if (useParticlePool && particlePool == null)
			{
				particlePool = new GameObject("ParticlePool");
				particlePools.Clear();
			}

			if (monsterPool == null)
			{
				GameObject obj = new GameObject("MonsterPool");
				monsterPool = obj.AddComponent<SpawnPool>();
				monsterPool.logMessages = false;
			}

			if (uiPool == null)
			{
				GameObject obj = new GameObject("UiPool");
				uiPool = obj.AddComponent<SpawnPool>();
				uiPool.logMessages = false;
			}
		}

		/// <summary>
		/// Only nulls the references; the pool GameObjects are not destroyed here, so a later
		/// Initialize builds new ones.
		/// </summary>
		public static void Destroy()
		{
			particlePools.Clear();
			particlePool = null;
			monsterPool = null;
			uiPool = null;
		}

		/// <summary>
		/// The first request for a prefab registers a PrefabPool capped at limitAmount and spawns
		/// through the pool; later, with limitAmount 5 and totalCount 4 SpawnNew runs, while at
		/// totalCount 5 the pool's Spawn runs.
		/// </summary>
		private static Transform AddToPool(SpawnPool pool, GameObject prefab, Vector3 pos, Quaternion rot)
		{
			Transform t = null;

			PrefabPool pp = pool.GetPrefabPool(prefab);
			if (pp == null)
			{
				pp = new PrefabPool(prefab.transform); 
				pp.limitAmount = limitAmount;
				pool.CreatePrefabPool(pp, pos);
				t = pool.Spawn(prefab, pos, rot);
			}
			else
			{
				if (pp.totalCount < limitAmount)
				{
					t = pp.SpawnNew(pos, rot);
				}
				else
				{
					t = pool.Spawn(prefab, pos, rot);
				}
			}
			return t;
		}

		public static void AddToParticlePool(MoveController owner, GameObject particle_prefab)
		{
			// The GUID keys the per-owner pools, so an owner with an empty GUID gets none.
			if (owner.GUID == string.Empty)
			{
				return;
			}
			if (particlePool == null)
			{
				return;
			}
			// Tagging the prefab itself makes SpawnParticle, Despawn and IsSpawned take their
			// particle branch for it.
			particle_prefab.tag = "Particle";

			Transform t = null;
			SpawnPool pool = null;
			if (particlePools.TryGetValue(owner.GUID, out pool))
			{
				if (pool != null)
				{
					t = AddToPool(pool, particle_prefab, Vector3.zero, Quaternion.identity);
				}
			}
			else
			{
				// First prefab for this owner: create a child pool under the root, named by the
				// GUID, and register it before warming.
				GameObject obj = new GameObject(owner.GUID.ToString());
				if (obj != null)
				{
					obj.transform.parent = particlePool.transform;

					pool = obj.AddComponent<SpawnPool>();
					if (pool != null)
					{
						pool.logMessages = false;
						particlePools.Add(owner.GUID, pool);
						t = AddToPool(pool, particle_prefab, Vector3.zero, Quaternion.identity);
					}
				}
			}

			if (t != null)
			{
				// ParticleRecycle is added only once per instance but is bound to the owner on
				// every call.
				ParticleRecycle pr = t.gameObject.GetComponent<ParticleRecycle>();
				if (pr == null)
				{
					pr = t.gameObject.AddComponent<ParticleRecycle>();
				}
				pr.SetParticleOptions(owner);

				// Child PlayAudio components are stopped so the warm-up instance is silenced
				// before it is despawned.
				PlayAudio[] audio = t.gameObject.GetComponentsInChildren<PlayAudio>(true);
				foreach (PlayAudio a in audio)
				{
					a.Stop();
				}

				pool.Despawn(t);
			}
		}

		/// <summary>
		/// Returns the warmed, already despawned instance, or null when Initialize has not run.
		/// </summary>
		public static Transform AddToMonsterPool(GameObject monster_prefab, Vector3 pos, Quaternion rot)
		{
			if (monsterPool == null)
			{
				return null;
			}

			Transform t = AddToPool(monsterPool, monster_prefab, pos, rot);
			if (t != null)
			{
				monsterPool.Despawn(t);
				return t;
			}
			return null;
		}

		public static Transform AddToUIPool(GameObject prefab, Vector3 pos, Quaternion rot)
		{
			if (uiPool == null)
			{
				return null;
			}
			var t = AddToPool(uiPool, prefab, pos, rot);
			if (t != null)
			{
				uiPool.Despawn(t);
				return t;
			}
			return null;
		}

		/// <summary>
		/// Only prefabs tagged Particle are handled. With no root it instantiates directly;
		/// otherwise it uses the spawner's GUID pool and returns null if no pool was warmed for
		/// that GUID.
		/// </summary>
		public static GameObject SpawnParticle(MoveController spawner, GameObject prefab, Vector3 pos, Quaternion rot)
		{
			string GUID = spawner.GUID;
			Transform t = null;
			switch (prefab.tag)
			{
			case "Particle":
				if (particlePool == null)
				{
					GameObject obj = UnityEngine.Object.Instantiate(prefab, pos, rot) as GameObject;
					t = obj.transform;
					t.parent = null;
				}
				else
				{
					SpawnPool pool = null;
					if (particlePools.TryGetValue(GUID, out pool))
					{
						if (pool != null)
						{
							t = pool.Spawn(prefab.transform, pos, rot);
							t.parent = null;
						}
					}
				}

				if (t != null)
				{
					ParticleRecycle pr = t.gameObject.GetComponent<ParticleRecycle>();
					if (pr == null)
					{
						pr = t.gameObject.AddComponent<ParticleRecycle>();
					}
					pr.SetParticleOptions(spawner);
				}

				return t != null ? t.gameObject : null;
			default:
				return null;
			}
		}

		/// <summary>
		/// Precondition: Initialize has run, since monsterPool is used here without a null check.
		/// </summary>
		public static GameObject SpawnMonster(GameObject prefab, Vector3 pos, Quaternion rot)
		{
			Transform t = null;
			switch (prefab.tag)
			{
			case "Monster":
				t = monsterPool.Spawn(prefab.transform, pos, rot);
				t.parent = null;
				break;
			default:
				return null;
			}
			return t.gameObject;
		}

		public static GameObject SpawnUI(GameObject prefab, Vector3 pos, Quaternion rot)
		{
			Transform t = null;
			t = uiPool.Spawn(prefab.transform, pos, rot);
			t.parent = null;
			return t.gameObject;
		}

		public static void DespawnUI(GameObject instance)
		{
			if (uiPool != null)
			{
				uiPool.Despawn(instance.transform, instance.transform);
			}
			else
			{
				UnityEngine.Object.Destroy(instance);
			}
		}

		/// <summary>
		/// Particles return to whichever owner pool reports them spawned and monsters to the
		/// monster pool; any other tag, or a particle found in no pool, is destroyed.
		/// </summary>
		public static void Despawn(GameObject instance)
		{
			switch (instance.tag)
			{
			case "Particle":
				if (particlePool == null)
				{
					UnityEngine.Object.Destroy(instance);
					return;
				}
				Dictionary<string, SpawnPool>.ValueCollection.Enumerator ve = particlePools.Values.GetEnumerator();
				while (ve.MoveNext())
				{
					SpawnPool pool = ve.Current;
					if (pool.IsSpawned(instance.transform))
					{
						pool.Despawn(instance.transform, pool.transform);
						return;
					}
				}
				break;
			case "Monster":
				if (monsterPool != null)
				{
					monsterPool.Despawn(instance.transform, monsterPool.transform);
					return;
				}
				break;
			default:
				break;
			}
			UnityEngine.Object.Destroy(instance);
		}

		public static bool IsSpawnedUI(GameObject instance)
		{
			if (uiPool.IsSpawned(instance.transform))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Searches every owner pool for a particle; a tag other than Particle or Monster gives
		/// false.
		/// </summary>
		public static bool IsSpawned(GameObject instance)
		{
			switch (instance.tag)
			{
			case "Particle":
				if (particlePool == null)
				{
					return false;
				}
				Dictionary<string, SpawnPool>.ValueCollection.Enumerator ve = particlePools.Values.GetEnumerator();
				while (ve.MoveNext())
				{
					SpawnPool pool = ve.Current;
					if (pool.IsSpawned(instance.transform))
					{
						return true;
					}
				}
				break;
			case "Monster":
				if (monsterPool.IsSpawned(instance.transform))
				{
					return true;
				}
				break;
			default:
				break;
			}
			return false;
		}
	}
}
