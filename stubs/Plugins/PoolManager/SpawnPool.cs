// Stand-in for the PoolManager plug-in: SpawnPool and PrefabPool (real pooling of instances).
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public bool logMessages;
        private readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

        public PrefabPool GetPrefabPool(GameObject prefab)
        {
            foreach (PrefabPool pp in prefabPools)
                if (pp.prefabGO == prefab) return pp;
            return null;
        }

        // The position is where the pool sits; instances are made on demand, none preloaded.
        public PrefabPool CreatePrefabPool(PrefabPool prefabPool, Vector3 position)
        {
            PrefabPool existing = GetPrefabPool(prefabPool.prefabGO);
            if (existing != null) return existing;
            prefabPool.spawnPool = this;
            prefabPools.Add(prefabPool);
            if (logMessages) Debug.Log("SpawnPool " + name + ": pool for " + prefabPool.prefabGO.name);
            return prefabPool;
        }

        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) { return Spawn(prefab.transform, pos, rot); }

        // Reuses a despawned instance or makes a new one, activates it and sends "OnSpawned".
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            PrefabPool pp = GetPrefabPool(prefab.gameObject) ?? CreatePrefabPool(new PrefabPool(prefab), pos);
            Transform inst = pp.TakeDespawned();
            if (inst == null) inst = pp.SpawnNew(pos, rot);
            else
            {
                inst.SetParent(transform);
                inst.position = pos;
                inst.rotation = rot;
            }
            inst.gameObject.SetActive(true);
            inst.gameObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public void Despawn(Transform instance) { Despawn(instance, transform); }

        // Sends "OnDespawned", reparents the instance (not to itself) and deactivates it.
        public void Despawn(Transform instance, Transform parent)
        {
            foreach (PrefabPool pp in prefabPools)
            {
                if (!pp.spawned.Contains(instance)) continue;
                pp.spawned.Remove(instance);
                pp.despawned.Add(instance);
                instance.gameObject.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
                if (parent != null && parent != instance) instance.SetParent(parent);
                instance.gameObject.SetActive(false);
                return;
            }
            // An instance not spawned here is only logged, and only with logMessages; PoolManager
            // reports it as an error.
            if (logMessages) Debug.Log("SpawnPool " + name + ": " + (instance == null ? "null" : instance.name) + " is not spawned here");
        }

        public bool IsSpawned(Transform instance)
        {
            if (instance == null) return false;
            foreach (PrefabPool pp in prefabPools)
                if (pp.spawned.Contains(instance)) return true;
            return false;
        }
    }

    public class PrefabPool
    {
        public Transform prefab;
        public GameObject prefabGO;
        public int limitAmount = 100;
        public SpawnPool spawnPool;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
            prefabGO = prefab.gameObject;
        }

        // Instances destroyed elsewhere (fake null) are dropped from the count.
        public int totalCount
        {
            get
            {
                spawned.RemoveAll(t => t == null);
                despawned.RemoveAll(t => t == null);
                return spawned.Count + despawned.Count;
            }
        }

        // Makes a new instance, counted as spawned, under the pool's object.
        public Transform SpawnNew(Vector3 pos, Quaternion rot)
        {
            GameObject go = Object.Instantiate(prefabGO, pos, rot) as GameObject;
            Transform inst = go.transform;
            if (spawnPool != null) inst.SetParent(spawnPool.transform);
            spawned.Add(inst);
            return inst;
        }

        internal Transform TakeDespawned()
        {
            despawned.RemoveAll(t => t == null);
            if (despawned.Count == 0) return null;
            Transform inst = despawned[0];
            despawned.RemoveAt(0);
            spawned.Add(inst);
            return inst;
        }
    }
}
