// Stand-in for the Unity engine (not Unity's code): navigation. The whole ground is walkable, of area 0: a sampled
// point is the point itself where the area mask holds area 0, and an agent walks straight at its destination.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            bool found = (areaMask & 1) != 0;
            float nowhere = float.PositiveInfinity;
            hit = found ? new NavMeshHit { position = sourcePosition, distance = 0f, hit = true }
                : new NavMeshHit { position = new Vector3(nowhere, nowhere, nowhere), distance = nowhere, hit = false };
            return found;
        }
    }

    // Each frame, after Update, an agent with a path that is not stopped moves its object toward the destination at
    // speed (scaled time) when updatePosition, turning to face its way when updateRotation; it halts within
    // stoppingDistance. On the NavMesh while enabled on an active object.
    public class NavMeshAgent : Behaviour
    {
        [SerializeField] private float m_Speed = 3.5f;
        [SerializeField] private float m_StoppingDistance;
        private Vector3 m_Destination;

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
        public bool isStopped { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; set; }
        public bool hasPath { get; private set; }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }

        // Straight-line distance left to the destination; 0 without a path.
        public float remainingDistance
        {
            get { return hasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            hasPath = true;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
            velocity = Vector3.zero;
        }

        private void Move(float deltaTime)
        {
            Vector3 from = transform.position;
            Vector3 way = m_Destination - from;
            float distance = way.magnitude;
            if (!hasPath || isStopped || distance <= m_StoppingDistance || distance < 1e-4f || deltaTime <= 0f)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 direction = way / distance;
            float step = Math.Min(m_Speed * deltaTime, distance);
            velocity = direction * (step / deltaTime);
            if (updatePosition)
            {
                transform.position = from + direction * step;
            }
            if (updateRotation && (direction.x != 0f || direction.z != 0f))
            {
                transform.rotation = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.z));
            }
        }

        internal static void Step(float deltaTime)
        {
            foreach (Component c in Runtime.components.ToArray())
            {
                NavMeshAgent agent = c as NavMeshAgent;
                if (agent != null && agent.live && !agent.destroyed)
                {
                    agent.Move(deltaTime);
                }
            }
        }
    }
}
