/*
 * Fires the onEnable or onDisable UnityEvent when this component is enabled or disabled, skipping
 * unassigned ones.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventOnState : MonoBehaviour {
    public UnityEvent onEnable, onDisable;
    void OnEnable()
    {
        if (onEnable != null)
            onEnable.Invoke();
    }
    void OnDisable()
    {
        if (onDisable != null)
            onDisable.Invoke();
    }
}
