/*
 * Works like the bot controller, but the bot list comes from skill data. When HasNoCosort is true
 * it allows exactly one bot named consortName, otherwise none. Awake starts the spawn and cull
 * coroutines, and Start hooks ChangeBots to character additions and removals. Other code can place
 * bots at given points: Spawn counts them against the limit, SpawnBaby doesn't. RemoveFromSpawner
 * stops tracking a bot without releasing it.
 */
using VallaTra.Data;
using VallaTra.Skills;
using VallaTra.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace VallaTra.Game
{
    public class LevelDependentSpawner : Spawner
    {        
        /// <summary>
        /// Not serialized; only ChangeBots fills it.
        /// </summary>
        protected string[] botNames;
        private SkillData skillData;
        [SerializeField] private string consortName;
        private float spawnDestroyRadiusSquare;

        private void Awake()
        {
            pool = ObjectPoolManager.Instance;
            player = GameObject.FindGameObjectWithTag("Player").transform;
            spawnDestroyRadiusSquare = spawnDestroyRadius * spawnDestroyRadius;
            spawnedObjects = new List<Bot>();
            // Both coroutines first wait spawnTime, and Start runs before they resume, so botNames
            // and maxObjectCount are set before SpawnOneByOne reads them.
            StartCoroutine(SpawnOneByOne());
            StartCoroutine(ReturnInPullIfFarFromPlayer());
        }

        private void Start()
        {
            skillData = Singleton<GameData>.Instance.skillData;
            skillData.characters.Added += ChangeBots;
            skillData.characters.Removed += ChangeBots;
            // Called once directly so the current skill state applies without waiting for a change
            // event.
            ChangeBots();
        }

        private void OnDisable()
        {
            skillData.characters.Added -= ChangeBots;
            skillData.characters.Removed -= ChangeBots;
        }

        private void ChangeBots()
        {
            if (skillData.HasNoCosort)
            {
                botNames = new string[] { consortName };
                maxObjectCount = 1;
            }
            else
            {
                // An empty list paired with a limit of 0 keeps SpawnOneByOne from indexing it,
                // because 0 > Count is never true.
                botNames = new string[0];
                maxObjectCount = 0;
            }
        }

        private IEnumerator ReturnInPullIfFarFromPlayer()
        {
            var waitForTime = new WaitForSeconds(spawnTime);
            Bot objToDelete = null;

            while (true)
            {                
                yield return waitForTime;

                // At most one out-of-range bot is returned each interval: the first found in list
                // order.
                for (var a = 0; a < spawnedObjects.Count; a++)
                {
                    if (Vector3.SqrMagnitude(spawnedObjects[a].transform.position - player.position) > spawnDestroyRadiusSquare)
                    {
                        objToDelete = spawnedObjects[a];
                        break;
                    }
                }

                if (objToDelete != null)
                {                    
                    ReturnInPull(objToDelete);
                    objToDelete = null;
                }                

            }
        }

        /// <summary>
        /// Unlike ReturnInPull, the object stays active; this only frees a slot, so SpawnOneByOne
        /// may create another bot.
        /// </summary>
        public void RemoveFromSpawner(Bot obj)
        {
            if (spawnedObjects.Contains(obj))
            {
                spawnedObjects.Remove(obj);
            }
        }

        public override void ReturnInPull(Bot obj)
        {
            if(spawnedObjects.Contains(obj))
            {
                spawnedObjects.Remove(obj);
            }
            
            ObjectPoolManager.Instance.Release(obj.gameObject);
        }        

        private IEnumerator SpawnOneByOne()
        {
            var waitForTime = new WaitForSeconds(spawnTime);

            while (true)
            {
                yield return waitForTime;
                if(maxObjectCount > spawnedObjects.Count)
                {
                    // maxObjectCount is 1 only when botNames holds the single consort name, so
                    // index 0 is always picked here.
                    var objName = botNames[Random.Range(0, botNames.Length)];
                    Spawn(objName);
                }                
            }
        }

        /// <summary>
        /// Places a named bot exactly at position, with no ring search and no Spawned event. The
        /// bot is tracked, so it counts toward maxObjectCount and can be culled by distance.
        /// </summary>
        public GameObject Spawn(Vector3 position, string name)
        {
            var createdGo = ObjectPoolManager.Instance.Acquire(name, position, Quaternion.identity);

            var newBot = createdGo.GetComponent<Bot>();
            spawnedObjects.Add(newBot);

            if (newBot.GetComponent<NavMeshAgent>() != null)
            {
                newBot.GetComponent<NavMeshAgent>().Warp(position);
            }

            newBot.spawner = this;
            return createdGo;
        }


        /// <summary>
        /// Same as Spawn, but the bot isn't added to spawnedObjects, so it takes no slot and the
        /// distance cull never returns it. It still points back to this spawner.
        /// </summary>
        public GameObject SpawnBaby(Vector3 position, string name)
        {
            var createdGo = ObjectPoolManager.Instance.Acquire(name, position, Quaternion.identity);

            var newBot = createdGo.GetComponent<Bot>();

            if (newBot.GetComponent<NavMeshAgent>() != null)
            {
                newBot.GetComponent<NavMeshAgent>().Warp(position);
            }

            newBot.spawner = this;
            return createdGo;
        }

        private void Spawn(string movingObjName)
        {
            var pos = FindPositionForSpawn(movingObjName);

            if (pos.HasValue == false)
            { 
                return;
            }
            
            var createdGo = ObjectPoolManager.Instance.Acquire(movingObjName, pos.Value, Quaternion.identity);                

            var newBot = createdGo.GetComponent<Bot>();
            spawnedObjects.Add(newBot);
            // Subscribers see the bot after it is tracked but before it is warped and its spawner
            // field is set.
            NewBotSpawned(newBot);
            newBot.transform.position = pos.Value;
            
            if (newBot.GetComponent<NavMeshAgent>() != null)
            {
                // Warp is needed so the NavMeshAgent itself moves to the spawn point, not just the
                // transform.
                newBot.GetComponent<NavMeshAgent>().Warp(pos.Value);
            }

            newBot.spawner = this;
        }

        private Vector3? FindPositionForSpawn(string botName)
        {
            // Up to 50 samples; returning null skips this spawn tick.
            for (var a = 50; a > 0; a--)
            {
                //get random 2d position
                var position = Random.insideUnitCircle * spawnMaxRadius;
                //create new 3d position
                var pos3d = new Vector3(position.x, 500, position.y) + player.position;                

                // The minimum radius is checked on the horizontal plane only, so height doesn't
                // matter.
                if (Vector3.Distance(new Vector3(pos3d.x, 0, pos3d.z), new Vector3(player.transform.position.x, 0, player.transform.position.z)) < spawnMinRadius)
                {
                    continue;
                }
                var hit = new RaycastHit();
                // Cast from 500 units above the player's height, downward, for up to 1500 units
                // against raycastMask.
                Physics.Raycast(new Ray(pos3d, -Vector3.up), out hit, 1500, raycastMask);

                // The hit layer's bit must already be in allowToSpawnMask. For example, layer 2
                // passes with mask 0b100 and fails with 0b1000.
                if (hit.collider != null && allowToSpawnMask == (allowToSpawnMask | (1 << hit.collider.gameObject.layer)))
                {
                    return hit.point;
                }
            }
            return null;
        }

        
        private void OnDrawGizmosSelected()
        {
            // player is assigned only in Awake, so gizmos appear only in play mode.
            if (player == null)
            {
                return;
            }
            Gizmos.color = new Color(1, 0, 0, 0.3f);
            Gizmos.DrawSphere(player.transform.position, spawnMaxRadius);
            Gizmos.DrawSphere(player.transform.position, spawnMinRadius);
            Gizmos.DrawSphere(player.transform.position, spawnDestroyRadius);

        }
    }    
}
