/*
 * Reports a reached point to the game state each time a collider whose tag contains "Player"
 * enters this trigger.
 */
using System;
using VallaTra.Game;
using UnityEngine;

namespace VallaTra.Game
{
    public class QuestPointReached : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains("Player"))
            {
                GameState.instance.PlayerReachedPoint();
            }
        }
    }
}
