/*
 * Extends AnimalBotPeasful so the bot stands still while the player is more than 30 units away and
 * moves at its normal speed within that range. After enabling, it checks the distance once a
 * second until the object leaves the hierarchy. Disabling writes the saved speed back, and death
 * just deactivates the object a frame later.
 */
using System.Collections;
using UnityEngine;

namespace VallaTra.Game
{
    public class AnimalBotPeasfulQuest : AnimalBotPeasful
    {
        private float initialSpeed;
        private Transform player;

        protected override void OnEnable()
        {
            base.OnEnable();
            player = GameState.instance.player.transform;
            // The speed set before enabling is saved and then zeroed, so the bot stays still for
            // the first second, until the first distance check.
            initialSpeed = speed;
            speed = 0;
            StartCoroutine(ChangeSpeed());
        }

        private IEnumerator ChangeSpeed()
        {
            var wfs = new WaitForSeconds(1);
            yield return wfs;
            while (this.gameObject.activeInHierarchy)
            {
                var dist = Vector3.Distance(player.position, this.transform.position);
                if (dist > 30)
                {
                    speed = 0;
                }
                else
                {
                    speed = initialSpeed;
                }
                yield return wfs;
            }
        }

        protected override void OnDisable()
        {
            // OnEnable reads speed as the initial value, so restoring it here keeps a bot disabled
            // while frozen from saving 0 and never moving again.
            speed = initialSpeed;
            StopAllCoroutines();
        }

        protected override IEnumerator Death()
        {
            yield return null;
            this.gameObject.SetActive(false);
        }
    }
}
