// Stand-in for the Exploder plug-in: ExploderObject, Core, FragmentPool, Fragment (fragments are placed, not simulated).
using System.Collections.Generic;
using UnityEngine;

namespace Exploder
{
    public enum DeactivateOptions { Never, Timeout }

    public class FragmentOption
    {
        public float MaxVelocity = 1000f;
        public float MaxAngularVelocity = 7f;
        public float AngularVelocity = 1f;
        public bool RandomAngularVelocityVector = true;
    }

    public class ExploderObject : MonoBehaviour
    {
        public delegate void OnExplosion(float timeMS, ExplosionState state);
        public enum ExplosionState { Inactive, DryRun, Exploding, ExplosionFinished, Failed }

        public float Radius = 10f;
        /// <summary>
        /// Only Radius, TargetFragments, FragmentPoolSize and the deactivate settings are read in
        /// this stub; UseForceVector, ForceVector, Force and FragmentOptions have no effect here,
        /// while the Exploder plug-in uses them to push the fragments.
        /// </summary>
        public bool UseForceVector;
        public Vector3 ForceVector = Vector3.up;
        public float Force = 30f;
        public int TargetFragments = 30;
        public int FragmentPoolSize = 200;
        public DeactivateOptions DeactivateOptions = DeactivateOptions.Never;
        public float DeactivateTimeout = 10f;
        public FragmentOption FragmentOptions = new FragmentOption();

        // Objects tagged "Exploder" within Radius are broken into fragments in the next frame.
        public void ExplodeRadius(OnExplosion callback)
        {
            Core core = Core.Instance;
            if (core != null) core.Enqueue(this, callback);
        }
    }

    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static bool isQuitting;
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null && !isQuitting)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }

        protected virtual void OnDestroy() { isQuitting = true; }
    }

    public class Core : Singleton<Core>
    {
        private readonly Queue<KeyValuePair<ExploderObject, ExploderObject.OnExplosion>> queue = new Queue<KeyValuePair<ExploderObject, ExploderObject.OnExplosion>>();
        // Exploded objects keep their tag until the game resets it; they are not exploded twice.
        private readonly HashSet<GameObject> exploded = new HashSet<GameObject>();

        public void Enqueue(ExploderObject exploder, ExploderObject.OnExplosion callback)
        {
            queue.Enqueue(new KeyValuePair<ExploderObject, ExploderObject.OnExplosion>(exploder, callback));
        }

        void Update()
        {
            if (queue.Count == 0) return;
            var req = queue.Dequeue();
            ExploderObject ex = req.Key;
            ExploderObject.OnExplosion cb = req.Value;
            if (ex == null) return;
            float start = Time.realtimeSinceStartup;
            List<GameObject> targets = new List<GameObject>();
            exploded.RemoveWhere(go => go == null || go.tag != "Exploder");
            foreach (GameObject go in GameObject.FindGameObjectsWithTag("Exploder"))
                if (go.activeInHierarchy && !exploded.Contains(go) && Vector3.Distance(go.transform.position, ex.transform.position) <= ex.Radius) targets.Add(go);
            if (targets.Count == 0)
            {
                if (cb != null) cb(0f, ExploderObject.ExplosionState.Failed);
                return;
            }
            if (cb != null) cb(0f, ExploderObject.ExplosionState.Exploding);
            FragmentPool pool = FragmentPool.GetOrCreate();
            int per = Mathf.Max(1, Mathf.Min(ex.TargetFragments, ex.FragmentPoolSize) / targets.Count);
            float timeout = ex.DeactivateOptions == DeactivateOptions.Timeout ? ex.DeactivateTimeout : -1f;
            foreach (GameObject go in targets)
            {
                exploded.Add(go);
                // Each fragment is only moved to the target's position and rotation, with an empty
                // MeshFilter and no force or velocity, so nothing visible flies apart; the
                // Exploder plug-in cuts the target's mesh into pieces and launches them with
                // physics.
                for (int i = 0; i < per; i++)
                    pool.Take(ex.FragmentPoolSize).Activate(go.transform.position, go.transform.rotation, timeout);
            }
            if (cb != null) cb((Time.realtimeSinceStartup - start) * 1000f, ExploderObject.ExplosionState.ExplosionFinished);
        }
    }

    public class FragmentPool : MonoBehaviour
    {
        public static FragmentPool Instance { get; private set; }
        private readonly List<Fragment> fragments = new List<Fragment>();

        public static FragmentPool GetOrCreate()
        {
            if (Instance == null) Instance = new GameObject("FragmentRoot").AddComponent<FragmentPool>();
            return Instance;
        }

        void OnDestroy() { if (Instance == this) Instance = null; }

        public List<Fragment> GetActiveFragments()
        {
            fragments.RemoveAll(f => f == null);
            return fragments.FindAll(f => f.gameObject.activeSelf);
        }

        // An inactive fragment, else a new one below the pool size, else the oldest one in use.
        internal Fragment Take(int poolSize)
        {
            fragments.RemoveAll(f => f == null);
            Fragment free = fragments.Find(f => !f.gameObject.activeSelf);
            if (free == null && fragments.Count < poolSize)
            {
                GameObject go = new GameObject("fragment");
                go.transform.SetParent(transform);
                go.AddComponent<MeshFilter>();
                free = go.AddComponent<Fragment>();
                free.meshRenderer = go.AddComponent<MeshRenderer>();
                go.SetActive(false);
                fragments.Add(free);
            }
            if (free == null) free = fragments[0];
            fragments.Remove(free);
            fragments.Add(free);
            return free;
        }
    }

    public class Fragment : MonoBehaviour
    {
        public MeshRenderer meshRenderer;
        private float deactivateTimer = -1f;

        internal void Activate(Vector3 pos, Quaternion rot, float timeout)
        {
            gameObject.SetActive(false);
            transform.position = pos;
            transform.rotation = rot;
            deactivateTimer = timeout;
            gameObject.SetActive(true);
        }

        void Update()
        {
            if (deactivateTimer < 0f) return;
            deactivateTimer -= Time.deltaTime;
            if (deactivateTimer <= 0f) { deactivateTimer = -1f; gameObject.SetActive(false); }
        }
    }
}
