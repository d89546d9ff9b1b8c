/*
 * Reacts to a hit from a Destroyer trigger or through IDamagable.GetHit by pushing itself away
 * from the hitter. The first hit marks it destroyed, adds five points and shows a pooled effect
 * that is released after five seconds. Later hits only push it again. A Rigidbody is added when
 * the object has none, and only such an added body is removed after the five-second delay.
 */
using VallaTra.Sound;
using System.Collections;
using UnityEngine;

namespace VallaTra.Game
{
    public class Destructible : MonoBehaviour, IDamagable
    {
        [SerializeField]
        private string fxName;

        private Rigidbody rb;
        private bool rbAdded;
        private bool destroyed;

        public Transform Position
        {
            get
            {
                return transform;
            }
        }

        public bool IsDead
        {
            get
            {
                return true;
            }
        }

        static string[] Sounds = new string[] { "hit1", "hit2", "hit3", "hit4" };

        public void Interract(Vector3 destroyerPosition, float force)
        {
            // The body is cached, so the lookup and the add happen at most once while it exists.
            if (rb == null)
            {
                rb = gameObject.GetComponent<Rigidbody>();
            }

            if (rb == null)
            {
                rb = gameObject.AddComponent<Rigidbody>();
                rb.mass = 50f;
                rbAdded = true;
            }

            if(!destroyed)
            {
                destroyed = true;
                GameState.instance.AddScores(5);
                if (fxName != string.Empty)
                {
                    var fx = ObjectPoolManager.Instance.Acquire(fxName, transform.position, Quaternion.identity);
                    StartCoroutine(ResetObject(5f, fx));
                }
            }
            else
            {
                // Each hit starts its own timer, and the first to end removes an added body even
                // if later hits pushed it.
                StartCoroutine(ResetObject(5f, null));
            }

            SoundController.Instance.Play(Sounds[Random.Range(0, Sounds.Length)], Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
            // The direction runs from the hitter to a point two units above this object and is
            // scaled to the given force as an impulse.
            rb.AddForce((transform.position + Vector3.up * 2 - destroyerPosition).normalized * force, ForceMode.Impulse);
        }


        private IEnumerator ResetObject(float time, GameObject fx)
        {
            yield return new WaitForSeconds(time);

            if(fx != null)
            {
                ObjectPoolManager.Instance.Release(fx);
            }
            // Only a body added here is removed; the object's own body stays.
            if (rb != null && rbAdded)
            {
                Destroy(rb);
            }
        }

        public void GetHit(IDamagable damager, float damage)
        {
            // The damage value is not used; every hit through IDamagable applies a fixed force of
            // 300.
            Interract(damager.Position.position, 300f);
        }
    }
}
