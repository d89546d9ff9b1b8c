/*
 * Keeps a pool-backed population of bots around the player. Every spawnTime seconds, one coroutine
 * spawns a randomly chosen bot name while fewer than maxObjectCount are tracked, and another
 * returns to the pool at most one tracked bot beyond spawnDestroyRadius. Spawn points are random
 * samples in a ring around the player, dropped onto the ground by a downward raycast and kept only
 * on layers in allowToSpawnMask. Both coroutines and ReturnInPull share the spawnedObjects list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace VallaTra.Game
{
    public class BotController : Spawner
    {        
        [SerializeField]
        protected string[] botNames;
        /// <summary>
        /// Squared so the cull check can compare SqrMagnitude without a square root; for example, a
        /// radius of 100 becomes 10000.
        /// </summary>
        private float spawnDestroyRadiusSquare;

        private void Awake()
        {
            pool = ObjectPoolManager.Instance;
            player = GameObject.FindGameObjectWithTag("Player").transform;
            spawnDestroyRadiusSquare = spawnDestroyRadius * spawnDestroyRadius;
            // The list is created before either coroutine starts, since both read it. The
            // Player-tagged object must already exist when Awake runs.
            spawnedObjects = new List<Bot>();
            StartCoroutine(SpawnOneByOne());
            StartCoroutine(ReturnInPullIfFarFromPlayer());
        }        

        private IEnumerator ReturnInPullIfFarFromPlayer()
        {
            var waitForTime = new WaitForSeconds(spawnTime);
            Bot objToDelete = null;

            while (true)
            {                
                yield return waitForTime;

                // Only the first bot found out of range is returned per tick, so a group left
                // behind is cleared one bot per spawnTime interval.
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

        public override void ReturnInPull(Bot obj)
        {
            // The guard lets a bot that this list never tracked still be released to the pool.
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

                //try spawn if < maxCount
                if (maxObjectCount > spawnedObjects.Count)
                {
                    // botNames must be non-empty. The integer Random.Range excludes its upper
                    // bound, so every index it gives is valid.
                    var objName = botNames[Random.Range(0, botNames.Length)];
                    Spawn(objName);
                }
            }
        }
        
        private void Spawn(string movingObjName)
        {
            var pos = FindPositionForSpawn(movingObjName);

            // If all 50 samples fail, nothing spawns this tick, and the next interval tries again.
            if (pos.HasValue == false)
            { 
                return;
            }
            
            var createdGo = ObjectPoolManager.Instance.Acquire(movingObjName, pos.Value, Quaternion.identity);                

            var newBot = createdGo.GetComponent<Bot>();
            spawnedObjects.Add(newBot);
            // Spawned subscribers receive the bot after it is tracked but before it is warped and
            // its spawner field is set.
            NewBotSpawned(newBot);
            newBot.transform.position = pos.Value;
            
            if (newBot.GetComponent<NavMeshAgent>() != null)
            {
                // Warp moves a NavMeshAgent onto the new point on the navmesh; setting only the
                // transform position does not reposition the agent itself.
                newBot.GetComponent<NavMeshAgent>().Warp(pos.Value);
            }

            newBot.spawner = this;
        }

        private Vector3? FindPositionForSpawn(string botName)
        {
            // Up to 50 random samples are tried before giving up.
            for (var a = 50; a > 0; a--)
            {
                //get random 2d position
                var position = Random.insideUnitCircle * spawnMaxRadius;
                //create new 3d position
                var pos3d = new Vector3(position.x, 500, position.y) + player.position;                

                // The distance is measured on the horizontal plane, so a height difference can't
                // push a sample outside spawnMinRadius; samples inside it are rejected.
                if (Vector3.Distance(new Vector3(pos3d.x, 0, pos3d.z), new Vector3(player.transform.position.x, 0, player.transform.position.z)) < spawnMinRadius)
                {
                    continue;
                }
                var hit = new RaycastHit();
                // The ray starts 500 units above the player's height and casts straight down up to
                // 1500 units, hitting only raycastMask layers.
                Physics.Raycast(new Ray(pos3d, -Vector3.up), out hit, 1500, raycastMask);

                // OR-ing the hit layer's bit leaves the mask unchanged only if the bit is already
                // set. For example, a hit on layer 3 passes with mask 0b1000 and fails with
                // 0b10000.
                if (hit.collider != null && allowToSpawnMask == (allowToSpawnMask | (1 << hit.collider.gameObject.layer)))
                {
                    return hit.point;
                }
            }
            return null;
        }
        
        private void OnDrawGizmosSelected()
        {
            // player is only set in Awake, so in edit mode nothing is drawn.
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
