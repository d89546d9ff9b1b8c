/*
 * When enabled, moves this object onto the player's head bone with zero local offset and rotation,
 * so the destroyer trigger travels with the head.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class QuestDestroyer : MonoBehaviour
    {
        private void OnEnable()
        {
            var playerTr = GameState.instance.player.transform;
            // Each Find needs its bone to exist; a missing one makes the next call throw.
            var destroyerPoint = playerTr.Find("CG").Find("Pelvis").Find("Spine").Find("Spine1")
                .Find("Spine2").Find("Neck").Find("Head");
            transform.SetParent(destroyerPoint);
            transform.localPosition = new Vector3(0, 0, 0);
            transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }
}
