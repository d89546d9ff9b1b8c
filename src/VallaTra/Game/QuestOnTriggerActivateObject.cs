/*
 * Shows the linked button canvas while a collider whose tag contains "Player" is inside this
 * trigger, and hides it when such a collider leaves.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class QuestOnTriggerActivateObject : MonoBehaviour {
        [SerializeField] private QuestCanvasInstantiate canvas;
        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains("Player"))
            {
                canvas.ActivateCanvas(true);
            }   
        }
        
        private void OnTriggerExit(Collider other)
        {
            if (other.tag.Contains("Player"))
            {
                canvas.ActivateCanvas(false);
            }
        }
    }
}
