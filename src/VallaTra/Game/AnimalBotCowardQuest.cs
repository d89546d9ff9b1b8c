/*
 * Coward bot that, on death, deactivates itself after one frame instead of returning to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Game
{
    public class AnimalBotCowardQuest : AnimalBotCoward
    {
        protected override IEnumerator Death()
        {
            yield return null;
            this.gameObject.SetActive(false);
        }
    }
}
