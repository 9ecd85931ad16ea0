// Stand-in for Lean Pool (Lean.LeanPool): real pooling of clones, with OnSpawn/OnDespawn messages.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lean
{
    public static class LeanPool
    {
        static LeanPoolRunner runner;

        // The pool state lives on a DontDestroyOnLoad object, so it goes away with Engine.Reset.
        static LeanPoolRunner Pool
        {
            get
            {
                if (runner == null)
                {
                    var pool = new GameObject("LeanPool");
                    Object.DontDestroyOnLoad(pool);
                    runner = pool.AddComponent<LeanPoolRunner>();
                }
                return runner;
            }
        }

        public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation, Transform parent = null) where T : Component
        {
            return Spawn(prefab.gameObject, position, rotation, parent).GetComponent<T>();
        }

        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var pool = Pool;
            // Clones destroyed elsewhere (e.g. by a scene load) are dropped.
            foreach (var dead in pool.prefabOf.Keys.Where(c => c == null).ToList()) pool.prefabOf.Remove(dead);
            pool.despawned.RemoveAll(c => c == null);

            var clone = pool.despawned.FirstOrDefault(c => pool.prefabOf[c] == prefab);
            if (clone != null)
            {
                pool.despawned.Remove(clone);
                clone.transform.parent = parent;
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            else
            {
                clone = Object.Instantiate(prefab, position, rotation, parent);
                pool.prefabOf[clone] = prefab;
            }
            clone.SetActive(true);
            clone.transform.BroadcastMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
            return clone;
        }

        // With a delay, the clone goes back to the pool after that many scaled seconds.
        public static void Despawn(GameObject clone, float delay = 0)
        {
            if (delay > 0) Pool.delayed.Add(new KeyValuePair<GameObject, float>(clone, Time.time + delay));
            else DespawnNow(clone);
        }

        internal static void DespawnNow(GameObject clone)
        {
            var pool = Pool;
            pool.delayed.RemoveAll(d => d.Key == clone);
            if (!pool.prefabOf.ContainsKey(clone))
            {
                Object.Destroy(clone); // not from the pool
                return;
            }
            if (pool.despawned.Contains(clone)) return; // already back in the pool
            clone.transform.BroadcastMessage("OnDespawn", SendMessageOptions.DontRequireReceiver);
            clone.SetActive(false);
            pool.despawned.Add(clone);
        }
    }

    // Hidden pool object: holds the clones and runs the delayed despawns in the frame loop.
    internal sealed class LeanPoolRunner : MonoBehaviour
    {
        internal readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
        internal readonly List<GameObject> despawned = new List<GameObject>();
        internal readonly List<KeyValuePair<GameObject, float>> delayed = new List<KeyValuePair<GameObject, float>>();

        void Update()
        {
            delayed.RemoveAll(d => d.Key == null);
            foreach (var due in delayed.Where(d => Time.time >= d.Value).ToList()) LeanPool.DespawnNow(due.Key);
        }
    }
}
