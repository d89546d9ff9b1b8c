/*
 * Declares an empty component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace VallaTra.Data.Levels {
    public class SceneLevelTargets : MonoBehaviour {

    }
}
