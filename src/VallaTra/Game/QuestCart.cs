/*
 * Hitches a cart to the player when enabled. The cart is placed at the player's position and
 * rotation and joined to the player's rigidbody at a fixed anchor. The player is kinematic for one
 * frame while this happens.
 */
using System.Collections;
using UnityEngine;

namespace VallaTra.Game
{
    public class QuestCart : MonoBehaviour
    {
        [SerializeField] private Joint joint;

        private void OnEnable()
        {
            var playerRb = GameState.instance.player.gameObject.GetComponent<Rigidbody>();
            playerRb.isKinematic = true;
            // With auto-configure off, the connectedAnchor set below is kept instead of being
            // recalculated when the body is connected.
            joint.autoConfigureConnectedAnchor = false;
            transform.position = playerRb.transform.position;
            transform.rotation = playerRb.transform.rotation;
            // The anchor is in the player's local space: 0.7 up and 0.32 forward.
            joint.connectedAnchor = new Vector3(0, 0.7f, 0.32f);
            joint.connectedBody = playerRb;
            StartCoroutine(MakePlayerNonKinematic(playerRb));
        }
        
        IEnumerator MakePlayerNonKinematic(Rigidbody playerRb)
        {
            yield return null;
            playerRb.isKinematic = false;
        }
    }
}
