/*
 * Fires its UnityEvent whenever anything is assigned to Event; the value is ignored, so a
 * reflective writer such as Property can trigger it.
 */
using UnityEngine;
using UnityEngine.Events;

public class PropertyEvent : MonoBehaviour

{
    public UnityEvent action;

    public object Event
    {
        set
        {
            if (action != null)
                action.Invoke();
        }
    }
}
