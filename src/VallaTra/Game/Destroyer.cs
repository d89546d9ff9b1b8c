/*
 * Knocks away objects that enter this trigger when their tag contains "Destructible". Objects with
 * a Destructible component handle the hit themselves. Other objects get a default reaction: three
 * points are added, a temporary Rigidbody is added if they have none, they are pushed away and a
 * random hit sound plays.
 */
using VallaTra.Sound;
using System.Collections;
using UnityEngine;

namespace VallaTra.Game
{
    public class Destroyer : MonoBehaviour
    {
        [SerializeField]
        private float explosionForce;

        private const string interractionTag = "Destructible";

        static string[] Sounds = new string[] { "hit1", "hit2", "hit3", "hit4" };

        private void OnTriggerEnter(Collider other)
        {
            // Contains matches the text anywhere in the tag, so a tag such as "DestructibleBox"
            // also counts.
            if(other.tag.Contains(interractionTag))
            {
                var destructible = other.gameObject.GetComponent<Destructible>();
                if(destructible != null)
                {
                    destructible.Interract(transform.position, explosionForce);
                }
                else
                {
                    DefaultInterraction(other);
                }
            }
        }

        private void DefaultInterraction(Collider other)
        {
            GameState.instance.AddScores(3);

            var rb = other.gameObject.GetComponent<Rigidbody>();
            if (rb == null)
            {
                rb = other.gameObject.AddComponent<Rigidbody>();
                rb.mass = 50f;
                // Only an added body is removed, after 3 seconds, so the prop stops simulating
                // physics; a prop's own body stays.
                StartCoroutine(DestroyRigidbody(3, rb));
            }

            // The push aims two units above the hit object, so it lifts as well as throws. With
            // the object two units in front of the destroyer on flat ground, the direction is
            // about 45 degrees upward.
            rb.AddForce((other.transform.position + Vector3.up * 2 - transform.position).normalized * explosionForce, ForceMode.Impulse);
            // Picks one of four sounds and passes Play two random factors between 0.8 and 1.2.
            SoundController.Instance.Play(Sounds[Random.Range(0, Sounds.Length)], Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
        }

        private IEnumerator DestroyRigidbody(float delay, Rigidbody rb)
        {
            yield return new WaitForSeconds(delay);
            // The body may already be gone along with its object, so it is checked before being
            // destroyed.
            if (rb != null)
            {
                Destroy(rb);
            }
        }
    }
}
