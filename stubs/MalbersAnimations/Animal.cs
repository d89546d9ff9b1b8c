// Stand-in for the Malbers Animations character-controller asset (not its code): the speed sets and flags the game reads and writes.
using System;
using UnityEngine;

namespace MalbersAnimations
{
    /// <summary>One gait's speed set: extra movement speed and the animator's playback speed.</summary>
    [Serializable]
    public struct Speeds
    {
        public float position;
        public float animator;
    }

    /// <summary>The animal's controller: gait speeds, attack strength, and the attack and swim states.</summary>
    public class Animal : MonoBehaviour
    {
        public Speeds walkSpeed;
        public Speeds trotSpeed;
        public Speeds runSpeed;
        public Speeds swimSpeed;
        public float attackStrength = 1f;
        /// <summary>Set by the game when it moves a swimming companion by hand.</summary>
        public bool SwimKostil;

        /// <summary>Starts the first attack animation when set.</summary>
        public bool Attack1 { get; set; }

        /// <summary>Whether the animal is swimming; the host sets it.</summary>
        public bool Swim { get; set; }
    }
}
