using System.Collections.Generic;
using UnityEngine;

namespace DralaVia.Pooling
{
    /// <summary>
    /// Keeps inactive copies of prefabs and hands them out instead of instantiating new ones.
    /// Each copy carries a PoolID naming its pool; its iPoolable components are told when it is handed out and taken back.
    /// </summary>
    public class ObjectPoolingManager : MonoBehaviour
    {
        /// <summary>
        /// Inspector entry read by CreatePoolsFromData. Count copies are made up front; growth
        /// copies are added each time the pool runs empty (at least 1).
        /// </summary>
        [System.Serializable]
        public class PoolData
        {
            public GameObject prefab;
            public int count = 10;
            public int growth = 5;
            public bool resetChildren;
        }

        /// <summary>
        /// Copies lists every copy made, whether out or in the pool. Free holds only those waiting,
        /// and a copy is in free when its PoolID.inPool is true. Free may also hold copies
        /// destroyed elsewhere.
        /// </summary>
        private class Pool
        {
            public GameObject prefab;
            public int growth;
            public bool resetChildren;
            public readonly List<GameObject> copies = new List<GameObject>();
            public readonly Queue<GameObject> free = new Queue<GameObject>();
        }

        private static ObjectPoolingManager _instance;
        /// <summary>
        /// Uses the one in the scene, or makes one if there is none. Awake then makes the last
        /// woken manager the instance.
        /// </summary>
        public static ObjectPoolingManager instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<ObjectPoolingManager>();
                if (_instance == null)
                    _instance = new GameObject("ObjectPoolingManager").AddComponent<ObjectPoolingManager>();
                return _instance;
            }
        }

        /// <summary>The pools CreatePoolsFromData makes.</summary>
        public List<PoolData> poolsData = new List<PoolData>();

        /// <summary>
        /// Keyed by the prefab asset itself. PoolID.prefab on each copy points back to this key.
        /// </summary>
        private readonly Dictionary<GameObject, Pool> pools = new Dictionary<GameObject, Pool>();
        // New copies are made under this inactive holder, so that they wake (Awake, OnEnable) only when handed out, PoolID already on.
        private Transform storage;

        private void Awake()
        {
            _instance = this;
        }

        public void CreatePoolsFromData()
        {
            foreach (PoolData data in poolsData)
                CreatePool(data.prefab, data.count, data.growth, data.resetChildren);
        }

        /// <summary>
        /// Makes a pool of count copies of prefab (or tops an existing one up to count), growing by growth when empty.
        /// With resetChildren the copy's children get back their prefab placement each time it is handed out (debris).
        /// </summary>
        public void CreatePool(GameObject prefab, int count, int growth, bool resetChildren = false)
        {
            if (prefab == null)
                return;

            Pool pool;
            if (!pools.TryGetValue(prefab, out pool))
            {
                pool = new Pool { prefab = prefab };
                pools[prefab] = pool;
            }
            // Growth is kept at 1 or more so that Spawn's loop always has a copy to dequeue.
            pool.growth = Mathf.Max(1, growth);
            pool.resetChildren = resetChildren;
            // Copies destroyed elsewhere are dropped first, so the top-up counts only live ones.
            // With count 10 and 3 copies gone, 3 new ones are made.
            pool.copies.RemoveAll(c => c == null);
            // Grow ignores amounts of zero or less, so a smaller count never removes copies.
            Grow(pool, count - pool.copies.Count);
        }

        public GameObject Instantiate(GameObject prefab)
        {
            return Spawn(prefab, null, Quaternion.identity);
        }

        public GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            return Spawn(prefab, position, rotation);
        }

        /// <summary>
        /// Returns a pooled object to its pool, inactive; an object that no pool owns is really destroyed.
        /// </summary>
        public void Destroy(GameObject obj)
        {
            if (obj == null)
                return;

            PoolID id = obj.GetComponent<PoolID>();
            Pool pool;
            // Only copies this manager made and still lists go back to a pool. Anything else is
            // really destroyed.
            if (id == null || id.prefab == null || !pools.TryGetValue(id.prefab, out pool) || !pool.copies.Contains(obj))
            {
                Object.Destroy(obj);
                return;
            }
            // Already returned: enqueueing it again would hand the same object out twice.
            if (id.inPool)
                return;

            foreach (iPoolable poolable in obj.GetComponentsInChildren<iPoolable>())
            {
                // Components on inactive children are skipped. This runs before SetActive(false),
                // while the object is still active.
                if (((Component)poolable).gameObject.activeInHierarchy)
                    poolable.Deactivate();
            }
            obj.SetActive(false);
            id.inPool = true;
            pool.free.Enqueue(obj);
        }

        /// <summary>
        /// Destroys every copy the pools made and forgets the pools (before a new level is loaded).
        /// </summary>
        public void CleanupPrefabs()
        {
            foreach (Pool pool in pools.Values)
            {
                foreach (GameObject copy in pool.copies)
                {
                    if (copy != null)
                        Object.Destroy(copy);
                }
            }
            // The storage holder is kept. Object.Destroy removes the copies at the end of the
            // frame.
            pools.Clear();
        }

        private GameObject Spawn(GameObject prefab, Vector3? position, Quaternion rotation)
        {
            if (prefab == null)
                return null;

            Pool pool;
            if (!pools.TryGetValue(prefab, out pool))
            {
                // An unknown prefab gets an empty pool with growth 1, and the loop below fills it.
                CreatePool(prefab, 0, 1);
                pool = pools[prefab];
            }

            GameObject copy = null;
            // Skips queued copies that were destroyed while waiting. An empty queue is grown
            // first.
            while (copy == null)
            {
                if (pool.free.Count == 0)
                    Grow(pool, pool.growth);
                copy = pool.free.Dequeue();
            }

            copy.GetComponent<PoolID>().inPool = false;
            Transform t = copy.transform;
            // Detaches a copy that was parented to something while it was out.
            t.SetParent(null);
            // Without a position (the one-argument Instantiate), the copy keeps the place it was
            // last left at.
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation;
            }
            if (pool.resetChildren)
                ResetChildren(prefab.transform, t);

            // Activated before Initialize so that its components count as activeInHierarchy. On a
            // new copy, Awake and OnEnable run here.
            copy.SetActive(true);
            foreach (iPoolable poolable in copy.GetComponentsInChildren<iPoolable>())
            {
                if (((Component)poolable).gameObject.activeInHierarchy)
                    poolable.Initialize();
            }
            return copy;
        }

        private void Grow(Pool pool, int amount)
        {
            if (amount <= 0)
                return;

            if (storage == null)
            {
                GameObject holder = new GameObject("PooledObjects");
                // The holder is made inactive before anything is put under it.
                holder.SetActive(false);
                holder.transform.SetParent(transform, false);
                storage = holder.transform;
            }

            pool.copies.RemoveAll(c => c == null);
            for (int i = 0; i < amount; i++)
            {
                // Instantiated under the inactive holder, so the copy does not wake until it is
                // handed out.
                GameObject copy = Object.Instantiate(pool.prefab, storage);
                copy.name = pool.prefab.name;
                PoolID id = copy.AddComponent<PoolID>();
                id.prefab = pool.prefab;
                id.inPool = true;
                // Deactivated before leaving the holder; unparenting an active copy would wake it
                // now.
                copy.SetActive(false);
                copy.transform.SetParent(null, false);
                pool.copies.Add(copy);
                pool.free.Enqueue(copy);
            }
        }

        private static void ResetChildren(Transform from, Transform to)
        {
            // Children are matched by index. Extra children on either side keep their placement.
            for (int i = 0; i < from.childCount && i < to.childCount; i++)
            {
                Transform child = to.GetChild(i);
                child.localPosition = from.GetChild(i).localPosition;
                child.localRotation = from.GetChild(i).localRotation;
                ResetChildren(from.GetChild(i), child);
            }
        }
    }
}
