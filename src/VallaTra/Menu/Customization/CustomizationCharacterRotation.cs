/*
 * Spins the customization preview around the vertical axis while one of two UI buttons is held. A
 * press stops any running rotation and starts a new per-frame coroutine, so only one spins at a
 * time. A release stops it. The right button turns with a positive angle, the left with a negative
 * one.
 */
using VallaTra.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

namespace VallaTra.Menu.Customization
{
    public class CustomizationCharacterRotation : MonoBehaviour
    {
        [SerializeField]
        private Transform rotationObj;

        [SerializeField]
        private float rotationSpeed;

        [SerializeField]
        private EventTriggerCallbacks rightButton;
        [SerializeField]
        private EventTriggerCallbacks leftButton;

        enum Rotate { Clockwise, Conterclockwise }
        private bool rightDown;
        private bool leftDown;

        /// <summary>
        /// Handle to the last started rotation, kept so the next press or release can stop it.
        /// </summary>
        private Coroutine StartRotationCr;

        private void Start()
        {
            rightButton.Pressed += RotateButtonStateChanged;
            leftButton.Pressed += RotateButtonStateChanged;
        }

        private void OnDestroy()
        {
            rightButton.Pressed -= RotateButtonStateChanged;
            leftButton.Pressed -= RotateButtonStateChanged;
        }

        /// <summary>
        /// Either release stops whichever rotation is running. So pressing right, then left, then
        /// releasing right stops the left rotation too.
        /// </summary>
        private void RotateButtonStateChanged(EventTriggerCallbacks button, bool pressed)
        {
            // Any earlier rotation is stopped first; otherwise two coroutines would run at once
            // and their angles would add up.
            if (button == rightButton && pressed == true)
            {
                if (StartRotationCr != null)
                {
                    StopCoroutine(StartRotationCr);
                }
                StartRotationCr = StartCoroutine(StartRotation(Rotate.Conterclockwise));
            }
            else if (button == rightButton && pressed == false)
            {
                if (StartRotationCr != null)
                {
                    StopCoroutine(StartRotationCr);
                }
            }
            else if (button == leftButton && pressed == true)
            {
                if (StartRotationCr != null)
                {
                    StopCoroutine(StartRotationCr);
                }
                StartRotationCr = StartCoroutine(StartRotation(Rotate.Clockwise));
            }
            else if (button == leftButton && pressed == false)
            {
                if (StartRotationCr != null)
                {
                    StopCoroutine(StartRotationCr);
                }
            }            
        }

        private IEnumerator StartRotation(Rotate direction)
        {
            if(direction == Rotate.Conterclockwise)
            {
                while (true)
                {
                    // Each frame turns by Time.fixedUnscaledDeltaTime × rotationSpeed, which
                    // ignores Time.timeScale. For example, 0.02 × 90 gives 1.8 degrees per frame.
                    rotationObj.Rotate(Vector3.up, Time.fixedUnscaledDeltaTime * rotationSpeed);
                    yield return null;
                }
            }
            else if (direction == Rotate.Clockwise)
            {
                while (true)
                {
                    // The same step, negated, for the other direction.
                    rotationObj.Rotate(Vector3.up, -Time.fixedUnscaledDeltaTime * rotationSpeed);
                    yield return null;
                }
            }
        }
    }
}
