/*
 * Gives an AnimalBot the same range-gated movement: speed is zeroed while the player is over 30
 * units away and restored within range, checked once a second from enabling until the object goes
 * inactive. The speed saved in OnEnable is written back on disable. Death skips a frame and then
 * deactivates the object.
 */
using System.Collections;
using UnityEngine;

namespace VallaTra.Game
{
    public class AnimalBotQuest : AnimalBot
    {
        private float initialSpeed;
        private Transform player;

        protected override void OnEnable()
        {
            base.OnEnable();
            player = GameState.instance.player.transform;
            initialSpeed = speed;
            // The bot starts frozen and only gets its saved speed at the first distance check, one
            // second later.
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
            // Restoring speed matters because the next OnEnable saves speed as the initial value;
            // without this, a bot disabled while frozen would store 0.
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
