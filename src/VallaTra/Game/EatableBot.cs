/*
 * Links an animal bot to the food controller. It tracks whether the player is inside its trigger
 * and whether the animal is dead, and reports the body as found once both hold, whichever comes
 * first. Leaving the trigger while dead, or being disabled, reports it as lost. Eating is passed
 * to one of the three animal references.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class EatableBot : MonoBehaviour
    {
        /// <summary>
        /// Tags are matched with Contains, so any tag that contains this text counts as the player.
        /// </summary>
        private const string TAG = "Player";

        public AnimalBot anBot;
        public AnimalBotCoward cowBot;
        public AnimalBotPeasful peBot;

        private bool dead;
        private bool playerInTrigger;

        private void OnEnable()
        {
            // Both flags reset on enable because the object can be reused through the pool.
            dead = false;
            playerInTrigger = false;
        }

        private void OnDisable()
        {
            // Runs on every disable, whether or not the food was ever reported as found.
            GameState.instance.foodController.FoodLost(this);
            playerInTrigger = false;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains(TAG))
            {               
                playerInTrigger = true;
                if (dead)
                {
                    GameState.instance.foodController.FoodFound(this);
                }
            }

        }

        private void OnTriggerExit(Collider other)
        {
            if (other.tag.Contains(TAG))
            {
                playerInTrigger = false;
                if (dead)
                {
                    GameState.instance.foodController.FoodLost(this);
                }
            }
        }

        public void Eaten()
        {
            // Only the first non-null reference, checked in this order, gets Eaten.
            if (anBot != null)
            {
                anBot.Eaten();
            }
            else if (cowBot != null)
            {
                cowBot.Eaten();
            }
            else if (peBot != null)
            {
                peBot.Eaten();
            }
        }

        public void Dead()
        {            
            dead = true;            
            if (playerInTrigger)
            {
                GameState.instance.foodController.FoodFound(this);
            }
        }
    }
}
