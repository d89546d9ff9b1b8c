/*
 * Two components the quest arrow can point at. ActiveArrowTarget is active exactly while its
 * object is active in the hierarchy. DefaultArrowTarget keeps its own flag, which starts true and
 * can be switched off.
 */
using VallaTra.Data.Levels;
using UnityEngine;

namespace VallaTra.Game
{
    public class ActiveArrowTarget : MonoBehaviour, IArrowTarget
    {
        [SerializeField] private float distanceDrawArrow = 7;

        public bool IsActive
        {
            get => gameObject.activeInHierarchy;
            // Writes are ignored, so setting IsActive to false has no effect here; only
            // deactivating the object removes it as a target.
            set { }
        }

        public float DistDrawArrow => distanceDrawArrow;

        public Transform GetTransform()
        {
            return transform;
        }
    }

    public class DefaultArrowTarget : MonoBehaviour, IArrowTarget
    {
        [SerializeField] private float distanceDrawArrow = 7;
        /// <summary>
        /// Starts true, so the target is pointable until something sets IsActive to false.
        /// </summary>
        private bool isActive = true;

        public bool IsActive
        {
            get => isActive;
            set => isActive = value;
        }

        public float DistDrawArrow => distanceDrawArrow;
        public Transform GetTransform()
        {
            return transform;
        }
    }

    
}
