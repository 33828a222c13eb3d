/*
 * Countdown popup: Show pins it over a world point and starts a coroutine that refreshes the label
 * and slider every 0.125 seconds until time runs out. It then hides itself, and since it was shown
 * with delete on, GUIPopup destroys it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GUITimer : GUIPopup
{
    public Text label;
    public Slider slider;
    public Button upgrade;

    /// <summary>
    /// currentTime is the remaining fraction, not seconds. Example: totalTime 60 and fraction 0.75
    /// become 59 after the decrement, leaving 0.75 * 59 = 44.25 seconds.
    /// </summary>
    public void Show(Camera c, Vector3 position, float totalTime, float currentTime = 1.0f)
    {
        base.Show(c, position);
        totalTime--;
        float time = currentTime * totalTime;
        try
        {
            StartCoroutine(UpdateTimer(time, totalTime));
        }
        catch (System.Exception) { Debug.Log("SA)"); }
    }

    IEnumerator UpdateTimer(float time, float totalTime)
    {
        while (time > 0)
        {
            // Example: 3725 s shows 1:02:05, while under an hour the hours part is dropped, so 125
            // s shows 02:05. Each pass subtracts a fixed 0.125 s.
            int hours = (int)(time / (60f * 60f));
            int minutes = (int)(time / 60f) % 60;
            int seconds = (int)(time % 60);
            label.text = (hours > 0 ? hours + ":" : string.Empty) + minutes.ToString("D2") + ":" + seconds.ToString("D2");
            slider.value = (1.0f - time / totalTime);
            yield return new WaitForSeconds(0.125f); time -= 0.125f;
        }

        gameObject.SetActive(false);
    }
}
