/*
 * When an object whose tag contains "Player" enters the trigger, sets the player's energy to max,
 * shows a localized popup 4 units in front of the player with a sound, and deactivates this
 * pickup.
 */
using VallaTra.Game;
using UnityEngine;
using VallaTra.Sound;
using VallaTra.Utils;

namespace VallaTra.Data.Levels {
    public class RestoreEnergy : MonoBehaviour {
        private const string PLAYER_TAG = "Player";
        private PopupController popup;

        void Start() {
            popup = FindObjectOfType<PopupController>();
        }

        private void OnTriggerEnter(Collider other) {
            if (other.tag.Contains(PLAYER_TAG)) {
                GameState.instance.player.Energy = GameState.instance.player.MaxEnergy;
                var tr = GameState.instance.player.transform;
                popup.Show(tr.position + tr.forward * 4, Singleton<LocalizationService>.Instance.GetTextByKey("energyFill"), Color.cyan, 2, 0.7f);
                SoundController.Instance.Play("chpok");
                gameObject.SetActive(false);
            }
        }
    }
}
