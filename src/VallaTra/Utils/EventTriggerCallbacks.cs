using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace VallaTra.Utils
{
    /// <summary>
    /// Put on a UI element, reports it pressed (true) and released (false), with itself as sender.
    /// </summary>
    public class EventTriggerCallbacks : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public event Action<EventTriggerCallbacks, bool> Pressed;

        public void OnPointerDown(PointerEventData eventData)
        {
            Pressed?.Invoke(this, true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Pressed?.Invoke(this, false);
        }
    }
}
