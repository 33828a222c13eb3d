/*
 * Rebuilds the exchange list each time the menu is enabled: it destroys the old rows and makes one
 * GUIExchangeElement clone for every ExchangeScheme value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class GUIExchangeMenu : MonoBehaviour {
	public GameObject container;
	public GUIExchangeElement element;
	public GUIResource resourceProvider;


	void OnEnable()
    {
        // Removes everything under the container except the template row. Destroy takes effect at
        // the end of the frame, so the loop still visits every child.
        foreach (Transform t in container.transform)
        {
            if (t.gameObject == element.gameObject)
                continue;
            Destroy(t.gameObject);
        }
        foreach (StaticGameSettings.ExchangeScheme s in Enum.GetValues(typeof(StaticGameSettings.ExchangeScheme)))
        {
            // Each clone is activated after Init, so the template itself can stay inactive.
            var go = Instantiate(element.gameObject);
            GUIExchangeElement e = go.GetComponent<GUIExchangeElement>();
            e.transform.SetParent(container.transform);
            e.Init(resourceProvider, s);
            go.SetActive(true);
        }
    }
}
