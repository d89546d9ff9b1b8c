/*
 * Drives an AI racer through the race quest's points. Initialize warps it to its start, resets its
 * progress and, three seconds later, sends it toward the first point. Update moves it on to the
 * next point once it is within 2 units of the current one. After the last point it reports its
 * arrival to the quest one time only.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using VallaTra.Data.Levels;

namespace VallaTra.Game
{
    public class RaceContestant : MonoBehaviour
    {
        public NavMeshAgent agent;
        public MalbersAnimations.AnimalAIControl animalControl;
        private int currentPointIndex;
        private RaceQuest quest;
        private bool finished;
        private bool started;
        private bool lastFrameNavmeshEnabled;
        /// <summary>
        /// Seconds since the last advance. It also builds up before the start, so the first arrival
        /// is never held back by it.
        /// </summary>
        private float timeDelay;
        private RacePoint[] points;

        public void Initialize(RaceQuest quest, Transform position)
        {
            this.quest = quest;
            points = quest.points;
            finished = false;
            started = false;
            // Warp places the agent on the NavMesh at the start spot without pathing there.
            agent.Warp(position.position);
            transform.rotation = position.rotation;
            currentPointIndex = 0;
            lastFrameNavmeshEnabled = true;
            
            StartCoroutine(StartContestant());
        }

        IEnumerator StartContestant()
        {
            // Racers stand still for three seconds before heading to the first point.
            yield return new WaitForSeconds(3);
            SetDestination(points[currentPointIndex]);
            started = true;
        }

        void SetDestination(RacePoint point)
        {
            animalControl.SetTarget(point.transform);
            agent.SetDestination(point.transform.position);
        }

        private void Update()
        {
            timeDelay += Time.deltaTime;
            // Besides being within 2 units, at least 1.5 seconds must pass since the last advance,
            // and the agent must be enabled in both this frame and the last. That way a single
            // close reading does not skip several points.
            if (started && agent.isActiveAndEnabled && agent.remainingDistance < 2 && !finished && timeDelay > 1.5f &&
                lastFrameNavmeshEnabled)
            {
                timeDelay = 0;
                currentPointIndex += 1;
                Debug.Log(currentPointIndex);
                // With 3 points, the index goes 0, 1, 2. After the third arrival it reaches 3,
                // equal to Length, and the racer is finished.
                if (currentPointIndex < points.Length)
                {
                    SetDestination(points[currentPointIndex]);
                }
                else
                {
                    finished = true;
                    // finished is set first, so this report is made only once.
                    quest.ContestantArrived(this);
                }
            }
            
            // Kept for the next frame's check, so an agent that was just re-enabled waits a frame.
            lastFrameNavmeshEnabled = agent.isActiveAndEnabled;
        }
    }
}
