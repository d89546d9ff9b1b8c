/*
 * Declares an empty component with no fields or methods.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class EatableFinder : MonoBehaviour
    {
    }
}
