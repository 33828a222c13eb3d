/*
 * Shows the level-up board with the new level number and the reward StaticGameSettings.LevelAward
 * gives for it, skipping any part whose UI reference is unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUILevelUpBoard : MonoBehaviour
{
    public GameObject MoneyHolder;
    public GUIResource resourceProvider;
    public Text Level;

    public void Init(int level)
    {
        gameObject.SetActive(true);

        if (Level != null)
        {
            Level.text = level.ToString();
        }

        if (resourceProvider != null && MoneyHolder != null)
        {
            resourceProvider.Set(resourceProvider.elementTemplate, MoneyHolder, StaticGameSettings.LevelAward(level));
        }
    }
}
