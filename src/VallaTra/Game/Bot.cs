/*
 * Component on a pooled bot that records the spawner that placed it.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class Bot : MonoBehaviour
    {
        [ReadOnly]
        public Spawner spawner;
    }
}
