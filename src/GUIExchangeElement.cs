/*
 * Fills one exchange row with what scheme s costs and gives. Its button performs the exchange only
 * when the player can afford the cost.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GUIExchangeElement : MonoBehaviour {
    public GameObject cost, gain;
    public Button button;
    public void Init(GUIResource resourceProvider, StaticGameSettings.ExchangeScheme s)
    {
        resourceProvider.Set(resourceProvider.elementTemplate, cost, StaticGameSettings.ExchangeCost(s));
        resourceProvider.Set(resourceProvider.elementTemplate, gain, StaticGameSettings.ExchangeGain(s));
        // Affordability is checked only here, so the button keeps this state until Init runs
        // again. Each Init adds a listener, and the menu builds a fresh clone per scheme, so each
        // clone gets one.
        if (GameController.self.EnoughMoney(StaticGameSettings.ExchangeCost(s), false))
        {
            button.interactable = true;
            button.onClick.AddListener(() => { GameController.self.Exchange(s); });
        }
        else
        {
            button.interactable = false;
        }
    }
}
