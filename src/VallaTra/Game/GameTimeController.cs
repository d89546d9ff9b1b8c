using UnityEngine;

namespace VallaTra.Game
{
    /// <summary>
    /// Stops and restarts game time for menus opened during play. Anything that must keep moving
    /// while paused runs on unscaled time.
    /// </summary>
    public class GameTimeController : MonoBehaviour
    {
        public void Pause()
        {
            Time.timeScale = 0f;
        }

        public void Resume()
        {
            Time.timeScale = 1f;
        }
    }
}
