using UnityEngine;

namespace DralaVia.Pooling
{
    /// <summary>
    /// Marks a copy made by the ObjectPoolingManager with the prefab of its pool.
    /// </summary>
    public class PoolID : MonoBehaviour
    {
        [HideInInspector]
        public GameObject prefab;
        /// <summary>
        /// True while the copy waits in its pool's free queue.
        /// </summary>
        [HideInInspector]
        public bool inPool;
    }
}
