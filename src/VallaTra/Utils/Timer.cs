using UnityEngine;

namespace VallaTra.Utils
{
    /// <summary>
    /// A cooldown on game time: Ready from the start, and again once Cooldown seconds have passed
    /// since the last Reset. Paused time (timeScale 0) does not count.
    /// </summary>
    public class Timer : MonoBehaviour
    {
        private float readyAt;

        public float Cooldown { get; set; }

        public bool Ready
        {
            get
            {
                return Time.time >= readyAt;
            }
        }

        public void Reset()
        {
            readyAt = Time.time + Cooldown;
        }
    }
}
