/*
 * Holds inspector references to a night sky material, a light, a water renderer and day and night
 * water materials; its Start method is empty.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class DayTimeController : MonoBehaviour
    {
        public Material nightSky;
        public Light light;
        public MeshRenderer water;
        public Material dayWater;
        public Material nightWater;

        void Start()
        {

        }
    }
}
