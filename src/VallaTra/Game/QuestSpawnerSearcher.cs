/*
 * On each enable, gives this bot's AnimalBotBase the scene's BotController, found by type, as its
 * spawner.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class QuestSpawnerSearcher : MonoBehaviour
    {
        private void OnEnable()
        {
            GetComponent<AnimalBotBase>().spawner = FindObjectOfType<BotController>();
        }
    }
}
