// Stand-in for the Malbers Animations character-controller asset (not its code): AI steering through the NavMeshAgent.
using UnityEngine;
using UnityEngine.AI;

namespace MalbersAnimations
{
    /// <summary>Each frame, sends the object's NavMeshAgent toward the target's current position.</summary>
    public class AnimalAIControl : MonoBehaviour
    {
        private Transform target;
        private NavMeshAgent agent;

        public void SetTarget(Transform target)
        {
            this.target = target;
        }

        private void Update()
        {
            if (agent == null)
            {
                agent = GetComponentInChildren<NavMeshAgent>();
            }
            if (target != null && agent != null && agent.isActiveAndEnabled)
            {
                agent.SetDestination(target.position);
            }
        }
    }
}
