/*
 * Invokes the action on each frame the chosen key goes down.
 */
using UnityEngine;
using UnityEngine.Events;

public class KeyPressEvent : MonoBehaviour
{
    public UnityEvent action;
    public KeyCode key;

    void Update()
    {
        if (Input.GetKeyDown(key))
        {
            action.Invoke();
        }
    }
}
