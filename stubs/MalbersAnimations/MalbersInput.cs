// Stand-in for the Malbers Animations character-controller asset (not its code): the player's input component, switched off and on by the game.
using UnityEngine;

namespace MalbersAnimations
{
    public class MalbersInput : MonoBehaviour
    {
    }
}
