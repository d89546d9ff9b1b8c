/*
 * While enabled, sets the player's run, walk, trot and swim animator speeds to modificationRate
 * (2.2 by default) and restores the values saved in OnEnable when disabled.
 */
using VallaTra.Game;
using MalbersAnimations;
using UnityEngine;

namespace VallaTra.Data.Levels {
    public class WalkModifier : MonoBehaviour {
        float walkSpeedInitial;
        float runSpeedInitial;
        float trotSpeedInitial;
        float swimSpeedInitial;

        [SerializeField]
        float modificationRate = 2.2f;

        private void OnEnable() {
            var player = GameState.instance.player.transform.GetComponent<Animal>();
            runSpeedInitial = player.runSpeed.animator;
            player.runSpeed.animator = modificationRate;
            walkSpeedInitial = player.walkSpeed.animator;
            player.walkSpeed.animator = modificationRate;
            trotSpeedInitial = player.trotSpeed.animator;
            player.trotSpeed.animator = modificationRate;
            swimSpeedInitial = player.swimSpeed.animator;
            // SwimModifier also sets swim speed; with both active, the speeds return to their
            // starting values only if the two are disabled in reverse order of enabling.
            player.swimSpeed.animator = modificationRate;
        }

        private void OnDisable() {
            var player = GameState.instance.player.transform.GetComponent<Animal>();
            player.runSpeed.animator = runSpeedInitial;
            player.walkSpeed.animator = walkSpeedInitial;
            player.trotSpeed.animator = trotSpeedInitial;
            player.swimSpeed.animator = swimSpeedInitial;
        }
    }
}
