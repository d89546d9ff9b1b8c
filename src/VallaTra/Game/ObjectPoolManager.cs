using System;
using System.Collections.Generic;
using UnityEngine;
using VallaTra.Utils;

namespace VallaTra.Game
{
    /// <summary>
    /// Named pools of prefabs, set in the scene. Acquire hands out a released object of the pool
    /// or makes a new one; Release deactivates an object so it can be handed out again.
    /// </summary>
    public class ObjectPoolManager : Singleton<ObjectPoolManager>
    {
        [Serializable]
        public class Pool
        {
            public string name;
            public GameObject prefab;
        }

        public Pool[] pools;

        private readonly Dictionary<string, Stack<GameObject>> released = new Dictionary<string, Stack<GameObject>>();
        private readonly Dictionary<GameObject, string> poolOf = new Dictionary<GameObject, string>();

        /// <summary>
        /// The object is placed before it is activated, so its OnEnable sees the new position. A
        /// new object is named after its pool.
        /// </summary>
        public GameObject Acquire(string poolName, Vector3 position, Quaternion rotation)
        {
            Stack<GameObject> free;
            if (released.TryGetValue(poolName, out free) && free.Count > 0)
            {
                GameObject go = free.Pop();
                go.transform.position = position;
                go.transform.rotation = rotation;
                go.SetActive(true);
                return go;
            }

            GameObject prefab = Array.Find(pools, p => p.name == poolName).prefab;
            GameObject created = Instantiate(prefab, position, rotation);
            created.name = poolName;
            created.SetActive(true);
            poolOf[created] = poolName;
            return created;
        }

        /// <summary>
        /// Deactivates the object. Objects that did not come from a pool are only deactivated.
        /// </summary>
        public void Release(GameObject go)
        {
            go.SetActive(false);
            string poolName;
            if (!poolOf.TryGetValue(go, out poolName))
            {
                return;
            }
            Stack<GameObject> free;
            if (!released.TryGetValue(poolName, out free))
            {
                free = new Stack<GameObject>();
                released[poolName] = free;
            }
            free.Push(go);
        }
    }
}
