/*
 * A button canvas that grants a quest item. Start localizes the button label, wires the click
 * handler and hides the canvas, and a trigger zone shows it again later. A click casts a ray down
 * near a point in front of the player. If ground in mask is hit, instantiateObj is spawned there
 * with a random yaw, the item is reported and the sound plays. Without a hit, the item is still
 * granted, but only when there is nothing to spawn.
 */
using VallaTra.Sound;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class QuestCanvasInstantiate : MonoBehaviour
    {  
        public string soundOnInstantiate;
        public LayerMask mask;
        public string itemName;
        public string localizationText;
        public GameObject instantiateObj;
        public Button button;
        public Text buttonText;
        private Transform player;

        void Start()
        {
            buttonText.text = LocalizationService.Instance.GetTextByKey(localizationText);
            player = GameState.instance.player.transform;
            // Clearing first means the button ends up with this single handler.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                var hit = new RaycastHit();
                // The point is 1 unit ahead, a random -1 to 1 units to the side and 0.2 down. The
                // ray starts 2 units above that, 1.8 above the player, and reaches 20 units down.
                var rayPos = player.position + player.forward + player.right * Random.Range(-1f, 1f) -
                             Vector3.up * 0.2f;
                Physics.Raycast(new Ray(rayPos + Vector3.up * 2, -Vector3.up), out hit, 20, mask);
                if (hit.collider != null)
                {
                    if (instantiateObj != null)
                    {
                        Instantiate(instantiateObj, hit.point, Quaternion.Euler(0, Random.Range(0f, 180f), 0));
                    }
        
                    GameState.instance.GotItem(itemName);
                    SoundController.Instance.Play(soundOnInstantiate, 1, 1);
                }
                else if (instantiateObj == null)
                {
                    GameState.instance.GotItem(itemName);
                    SoundController.Instance.Play(soundOnInstantiate, 1, 1);
                }   
            });
            // Hidden after wiring, so the listener exists before the trigger first shows the
            // canvas.
            ActivateCanvas(false);
        }
        
        public void ActivateCanvas(bool activate)
        {
            gameObject.SetActive(activate);
        }
    }
}
