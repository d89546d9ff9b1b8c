/*
 * An item knocked away by the destroyer. The first collider whose tag contains "Destroyer" counts
 * it: the arrow target is switched off, a popup may show, the item is reported and the sound
 * plays. A Rigidbody is then added and launched, and the object is hidden three seconds later. The
 * destroyed flag makes later hits do nothing.
 */
using System.Collections;
using VallaTra.Sound;
using UnityEngine;
using VallaTra.Data.Levels;

namespace VallaTra.Game
{
    public class QuestDestroyItem : MonoBehaviour
    {
        [SerializeField] private string itemName;
        [SerializeField] private string soundOnCollect;
        [SerializeField] private Color popupColor;

        private PopupController popupController;
        private bool destroyed;

        [SerializeField] private bool showPopup = true;

        private void Start()
        {
            popupController = Object.FindObjectOfType<PopupController>();
            // Start resets the flag, so each item begins as not yet destroyed.
            destroyed = false;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains("Destroyer"))
            {
                // The item keeps touching the destroyer while it flies off, and this guard stops
                // those contacts from counting again.
                if (destroyed)
                    return;

                var arrowTarget = GetComponent<IArrowTarget>();
                if (arrowTarget != null)
                {
                    arrowTarget.IsActive = false;
                }

                // showPopup defaults to true; turning it off skips only the popup, and the item is
                // still counted.
                if (showPopup)
                {
                    popupController.Show(transform.position, "+1", popupColor, 2, 0);
                }

                GameState.instance.GotItem(itemName);
                SoundController.Instance.Play(soundOnCollect, 1, 1);

                // The item has no physics of its own until it is hit, so the body is added here to
                // let it fly off.
                var rb = gameObject.AddComponent<Rigidbody>();
                // 20-unit impulse from the destroyer toward a point 2 units above the item, so it
                // flies away and up.
                rb.AddForce(((transform.position + Vector3.up * 2) - other.transform.position).normalized * 20,
                    ForceMode.Impulse);

                // Set before the hide timer starts, so the item counts once even while it is still
                // visible.
                destroyed = true;
                StartCoroutine(HideAfter(3, rb));
            }
        }

        private IEnumerator HideAfter(float delay, Rigidbody rb)
        {
            yield return new WaitForSeconds(delay);
            // Hiding happens only while the added Rigidbody still exists.
            if (rb != null)
            {
                gameObject.SetActive(false);
            }
        }

        private void OnDisable()
        {
            // Disabling stops a pending hide. The destroyed flag stays true, so the item does not
            // count again.
            StopAllCoroutines();
        }
    }
}
