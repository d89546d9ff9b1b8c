/*
 * While enabled, sets the player's swim animator speed to 3.3 and puts the saved value back when
 * disabled; the value restored is whatever was current at the last OnEnable.
 */
using VallaTra.Game;
using MalbersAnimations;
using UnityEngine;

namespace VallaTra.Data.Levels {
    public class SwimModifier : MonoBehaviour {

        float initialSpeed;

        private void OnEnable() {
            var player = GameState.instance.player.transform.GetComponent<Animal>();
            initialSpeed = player.swimSpeed.animator;
            player.swimSpeed.animator = 3.3f;
        }

        private void OnDisable() {
            var player = GameState.instance.player.transform.GetComponent<Animal>();
            player.swimSpeed.animator = initialSpeed;
        }
    }
}
