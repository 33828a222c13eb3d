/*
 * After a Time.deltaTime delay once enabled, activates every target if this object has any
 * children and deactivates them all otherwise.
 */
using UnityEngine;
using System.Linq;

public class EnableIfHasChildren : MonoBehaviour {
    public GameObject[] targets;
    void OnEnableEvent()
    {
        if (transform.childCount == 0)
        {
            targets.ToList().ForEach(x => x.SetActive(false));
        } else
        {
            targets.ToList().ForEach(x => x.SetActive(true));
        }
    }
    void OnEnable()
    {
        Invoke("OnEnableEvent", Time.deltaTime);
    }
}
