/*
 * Ties a balloon to the player's tongue bone when enabled. It saves the player's mass and lowers
 * it to 0.05, then places the balloon one unit above the tongue and joins it to the player's
 * rigidbody. Each frame it draws the string from lineStart to the tongue. OnDisable puts the saved
 * mass back.
 */
using System.Collections;
using UnityEngine;

namespace VallaTra.Game
{
    public class QuestBaloon : MonoBehaviour
    {
        [SerializeField] private Joint joint;
        [SerializeField] private LineRenderer line;
        [SerializeField] private Transform lineStart;
        private Rigidbody playerRb;
        private float playerInitialMass;
        private Transform tongueTr;

        private void OnEnable()
        {
            playerRb = GameState.instance.player.gameObject.GetComponent<Rigidbody>();
            // The player stays kinematic from here until one frame later, when
            // MakePlayerNonKinematic switches physics back on.
            playerRb.isKinematic = true;
            playerInitialMass = playerRb.mass;
            playerRb.mass = 0.05f;
            // Walks a fixed bone path. Transform.Find returns null for a missing child, so any
            // missing bone makes the next call throw.
            tongueTr = playerRb.transform.Find("CG").Find("Pelvis").Find("Spine").Find("Spine1")
                .Find("Spine2").Find("Neck").Find("Head").Find("Jaw").Find("Tongue");
            transform.position = tongueTr.position + Vector3.up;
            joint.connectedBody = playerRb;
            StartCoroutine(MakePlayerNonKinematic(playerRb));
        }

        private void OnDisable()
        {
            playerRb.mass = playerInitialMass;
        }

        private void Update()
        {
            // The line follows both ends every frame, so the string stays attached as the player
            // and balloon move.
            line.SetPosition(0, lineStart.position);
            line.SetPosition(1, tongueTr.position);
        }

        IEnumerator MakePlayerNonKinematic(Rigidbody playerRb)
        {
            yield return null;
            playerRb.isKinematic = false;
        }
    }
}
