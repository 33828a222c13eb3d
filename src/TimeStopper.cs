/*
 * Freezes game time while enabled and sets timeScale back to 1 when disabled.
 */
using UnityEngine;

public class TimeStopper : MonoBehaviour {

	void OnEnable ()
	{
		Time.timeScale = 0;

	}
	void OnDisable ()
	{
		Time.timeScale = 1;
	}

}
