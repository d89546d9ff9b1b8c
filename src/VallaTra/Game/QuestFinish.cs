/*
 * Finishes the level when a collider whose tag contains "Player" enters this trigger.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class QuestFinish : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains("Player"))
            {
                GameState.instance.LevelFinished();
            }
        }
    }
}
