/*
 * A pickup item. When a collider whose tag contains "Player" enters its trigger, it turns off its
 * arrow target and shows a "+1" popup. It then reports itemName to the game state, plays the sound
 * and deactivates itself.
 */
using VallaTra.Game;
using VallaTra.Sound;
using UnityEngine;
using VallaTra.Data.Levels;

namespace VallaTra.Game
{
    public class QuestCollectItem : MonoBehaviour
    {
        [SerializeField] private string itemName;
        [SerializeField] private string soundOnCollect;
        [SerializeField] private Color popupColor;

        private PopupController popupController;

        private void Start()
        {
            popupController = Object.FindObjectOfType<PopupController>();
        }

        private void OnTriggerEnter(Collider other)
        {
            // Contains matches any tag that includes "Player", not only that exact tag.
            if (other.tag.Contains("Player"))
            {
                var arrowTarget = GetComponent<IArrowTarget>();
                if (arrowTarget != null)
                {
                    // Clears the arrow target so the quest arrow moves on to another item.
                    arrowTarget.IsActive = false;
                }

                popupController.Show(transform.position, "+1", popupColor, 2, 0);
                GameState.instance.GotItem(itemName);
                SoundController.Instance.Play(soundOnCollect, 1, 1);
                // Deactivating stops further trigger hits, so each pickup counts once.
                gameObject.SetActive(false);
            }
        }
    }
}
