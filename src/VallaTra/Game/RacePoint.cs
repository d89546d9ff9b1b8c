/*
 * A race checkpoint that the quest arrow can point at while its object is active. It tells its
 * RaceQuest when a collider whose tag contains "Player" enters. Initialize must give it the quest
 * before any such entry.
 */
using VallaTra.Data.Levels;
using UnityEngine;

namespace VallaTra.Game
{
    public class RacePoint : MonoBehaviour, IArrowTarget
    {
        private RaceQuest raceQuest;
        private const string PLAYER_TAG = "Player";
        private const string CONTESTANT_TAG = "Contestant";

        public bool IsActive
        {
            get => gameObject.activeInHierarchy;
            // Writes are ignored; a checkpoint stops being a target only when its object is
            // deactivated.
            set { }
        }

        /// <summary>
        /// The arrow hides once the player is within 5 units of this point.
        /// </summary>
        public float DistDrawArrow => 5;

        public void Initialize(RaceQuest raceQuest)
        {
            this.raceQuest = raceQuest;
        }

        private void OnTriggerEnter(Collider other)
        {
            // Contestant is declared but not checked, so only the player's entry is reported.
            if (other.tag.Contains(PLAYER_TAG))
            {
                raceQuest.PlayerEnter(this);
            }
        }

        public Transform GetTransform()
        {
            return transform;
        }
    }
}
