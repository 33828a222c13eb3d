/*
 * Each frame while enabled, publishes a pulsing scale through Value, and resets it to Vector3.one
 * on disable.
 */
using UnityEngine;
using UnityEngine.Events.Properties;

public class UpdateParameter: MonoBehaviour {

	private SubscribableProperty value;

	public SubscribableProperty Value { get { return this.value = SubscribableProperty.CreateAndGet (this.value); } }

	protected virtual void Change(){
		// Ranges from 0.9 to 1.1; for example, when sin is ±1, v is 1.1.
		float v = 0.9f + 0.2f*Mathf.Abs (Mathf.Sin (2f * Time.time));

		this.Value.NotifyPropertyChanged ("Value", new Vector3 (v, v, 1.0f));

	}

	protected virtual void Default(){
		this.Value.NotifyPropertyChanged ("Value", Vector3.one);
	}

	void OnDisable(){
		Default ();
	}

	void Update () {
		if (enabled == true)
			Change ();
	}

}
