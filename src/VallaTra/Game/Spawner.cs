/*
 * Holds the settings and shared state that concrete spawners read: the count limit, the spawn
 * interval, three radii around the player, and the masks for the ground raycast and the allowed
 * spawn layers. Subclasses assign pool, player and spawnedObjects themselves, and raise Spawned
 * through NewBotSpawned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace VallaTra.Game
{
    public abstract class Spawner : MonoBehaviour
    {
        public int maxObjectCount;

        [SerializeField, Range(0.01f, 50)]
        public float spawnTime;

        [SerializeField, Range(10, 300)]
        public float spawnMinRadius;

        [SerializeField, Range(10, 1000)]
        public float spawnMaxRadius;

        [SerializeField, Range(10, 1000)]
        public float spawnDestroyRadius;

        public PopupController popup;

        public LayerMask raycastMask;
        public LayerMask allowToSpawnMask;

        protected ObjectPoolManager pool;
        protected Transform player;
        protected List<Bot> spawnedObjects;

        public abstract void ReturnInPull(Bot obj);

        public event System.Action<Bot> Spawned;
        public void NewBotSpawned(Bot newObj)
        {
            Spawned?.Invoke(newObj);
        }
    }
}
