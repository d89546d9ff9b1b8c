/*
 * A quest giver in the world: a trigger collider that reports the player to the QuestController,
 * plus a billboard and two glow effects shown only while Active. Setting Active switches all four
 * together; QuestController turns givers off during a quest and back on afterwards. The glow plays
 * only while the giver is both visible and active.
 */
using VallaTra.Data.Levels;
using UnityEngine;
using VallaTra.Game;

namespace VallaTra.Data.Levels {
    public class QuestGiver : MonoBehaviour {
        public Camera giverCamera;
        [SerializeField]
        private Collider questGiverTrigger;
        [SerializeField]
        private GameObject billBoard;
        [SerializeField]
        private ParticleSystem glowFxParticles;
        [SerializeField]
        private ParticleSystem glowFxParticles2;
        [SerializeField]
        private Transform giverGuyTransform;

        private QuestController questController;

        bool active;
        public bool Active {
            get => active;
            set {
                active = value;
                ChangeActiveStatus(active);
            }
        }

        private void ChangeActiveStatus(bool status) {
            questGiverTrigger.enabled = status;
            billBoard.SetActive(status);
            glowFxParticles.gameObject.SetActive(status);
            glowFxParticles2.gameObject.SetActive(status);
        }

        void Start() {
            Active = true;
            questController = GameState.instance.questController;
        }

        private void OnBecameVisible() {
            if (!glowFxParticles.isPlaying && Active) {
                glowFxParticles.Play();
            }
            if (!glowFxParticles2.isPlaying && Active) {
                glowFxParticles2.Play();
            }
        }

        private void OnBecameInvisible() {
            glowFxParticles.Stop();
            glowFxParticles2.Stop();
        }

        private const string PLAYER_TAG = "Player";

        private void OnTriggerEnter(Collider other) {
            // The tag is matched by substring, so any tag containing "Player" counts.
            if (other.tag.Contains(PLAYER_TAG)) {
                questController.PlayerNearQuestGiver(this);
                // Turns the giver toward the player, then keeps only the yaw so it does not tilt
                // when the player stands higher or lower.
                giverGuyTransform.LookAt(GameState.instance.player.transform);
                giverGuyTransform.rotation = Quaternion.Euler(0, giverGuyTransform.rotation.eulerAngles.y, 0);
            }
        }
    }
}
