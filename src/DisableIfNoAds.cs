/*
 * Component whose OnEnable handler is empty, so enabling it does nothing.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class DisableIfNoAds : MonoBehaviour {
    private void OnEnable()
    {
    }
}
