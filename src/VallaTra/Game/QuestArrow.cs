/*
 * Points an arrow at the nearest active target among the objects given to Enable. Enable gathers
 * every IArrowTarget under those objects, picks a target and starts two coroutines. One turns the
 * arrow toward currentTarget each frame. The other picks the target again every 1.2 seconds and
 * stops the pointing once no active target remains. Picking a target also shows the arrow only
 * while that target is farther away than its DistDrawArrow. Disable and OnDisable stop both loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VallaTra.Data.Levels;

namespace VallaTra.Game
{
    public class QuestArrow : MonoBehaviour
    {
        [SerializeField] private Transform arrowTransform;

        private List<IArrowTarget> targets;
        private Transform currentTarget;
        private Coroutine pointOnTargetCr;
        private Coroutine recalculateTargetCr;
        private bool hasTargets;

        internal void Enable(List<GameObject> quest)
        {
            // The list is reused, so targets from a previous call are dropped before the new ones
            // are added.
            if (targets != null)
            {
                targets.Clear();
            }
            else
            {
                targets = new List<IArrowTarget>();
            }

            foreach (var t in quest)
            {
                // Searches the object and all its children, so one quest object can give several
                // targets.
                var ts = t.GetComponentsInChildren<IArrowTarget>();
                if (ts != null && ts.Length > 0)
                {
                    targets.AddRange(ts);
                }
            }

            if (targets.Count > 0)
            {
                // The loops of an earlier call end here, so only this call's pair runs.
                StopAllCoroutines();
                currentTarget = CalculateTarget();
                // Stays false when no target is active, and then neither loop is started.
                hasTargets = false;
                if (currentTarget != null)
                {
                    hasTargets = true;
                    pointOnTargetCr = StartCoroutine(PointOnTarget());
                    recalculateTargetCr = StartCoroutine(RecalculateTarget());
                }
            }
        }

        private IEnumerator RecalculateTarget()
        {
            var wfs = new WaitForSeconds(1.2f);

            // Ends once hasTargets turns false, which also stops PointOnTarget below.
            while (hasTargets)
            {
                yield return wfs;
                currentTarget = CalculateTarget();
                if (currentTarget == null)
                {
                    hasTargets = false;
                    if (pointOnTargetCr != null)
                    {
                        StopCoroutine(pointOnTargetCr);
                    }
                }
            }
        }

        private IEnumerator PointOnTarget()
        {
            while (true)
            {
                // Reads the shared currentTarget field each frame, so the target picked by
                // RecalculateTarget is followed without a restart.
                arrowTransform.LookAt(currentTarget);
                yield return null;
            }
        }

        private Transform CalculateTarget()
        {
            var minDist = float.MaxValue;
            // The arrow's own position stands for the player's when measuring distances.
            var playerPos = arrowTransform.position;
            IArrowTarget targetComponent = null;
            Transform target = null;
            for (int i = 0; i < targets.Count; i++)
            {
                var dist = Vector3.Distance(playerPos, targets[i].GetTransform().position);
                // The comparison is strict, so on equal distances the earlier target in the list
                // is kept. Inactive targets are skipped even when they are nearer.
                if (targets[i].IsActive && dist < minDist)
                {
                    targetComponent = targets[i];
                    target = targets[i].GetTransform();
                    minDist = dist;
                }
            }

            if (targetComponent != null)
            {
                // The arrow is hidden when the target is close. With DistDrawArrow 7, a target 5
                // units away hides it and one 10 units away shows it.
                arrowTransform.gameObject.SetActive(minDist > targetComponent.DistDrawArrow);
            }
            else
            {
                arrowTransform.gameObject.SetActive(false);
            }

            return target;
        }

        internal void Disable()
        {
            StopAllCoroutines();
            arrowTransform.gameObject.SetActive(false);
        }

        void OnDisable()
        {
            StopAllCoroutines();
        }
    }
}
