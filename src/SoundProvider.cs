/*
 * Builds and removes audio sources under the listener's transform, driven by the SoundChanged
 * setter. Start removes this object if no listener is set; otherwise it copies the game's sound
 * setting into SoundChanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundProvider : MonoBehaviour {

	public AudioListener listener;
	public List<AudioClip> sounds;
	public List<AudioSource> soundSources;
	public AudioClip music;
	private bool sounds_enabled = true;

	/// <summary>
	/// True rebuilds the effect sources and starts music; false destroys every child of the
	/// listener that has an AudioSource.
	/// </summary>
	public bool SoundChanged{
		set {
			this.sounds_enabled = value;
			if (value) {
				InitSounds ();
				PlayMusic ();
			}
			else {
				StopAllSounds();
			}
		}
	} 
	void Start () {
		if (this.listener == null) {
			Destroy(this.gameObject);
			return;
		}
		this.SoundChanged = GameController.self.SoundsEnabled;

	}
	public void StopAllSounds ()
	{
		foreach (Transform child in this.listener.transform) {
			AudioSource cs = child.GetComponent<AudioSource>();
			if (cs != null)
				Destroy(cs.gameObject);
		}
	}
	public void PlayMusic ()
	{
		if (sounds_enabled == true) {
			GameObject g = new GameObject ();
			AudioSource m = g.AddComponent<AudioSource> ();
			m.transform.SetParent(this.listener.transform);
			m.transform.localPosition = Vector3.zero;
			m.clip = music;
			m.loop = true;
			m.playOnAwake = true;
			m.Play ();
		}

	}

	public void InitSounds ()
	{
		// Recreated on each call; stays empty while sounds are off.
		this.soundSources = new List<AudioSource> ();
		if (this.sounds_enabled == true) {
			foreach (var i in this.sounds) {
				GameObject g = new GameObject ();
				AudioSource s = g.AddComponent<AudioSource> ();
				s.transform.SetParent (this.listener.transform);
				s.transform.localPosition = Vector3.zero;
				s.clip = i;
				s.loop = false;
				s.playOnAwake = false;

				this.soundSources.Add (s);
			}
		}
	}
	/// <summary>
	/// The index must be in range of soundSources.
	/// </summary>
	public void PlaySound (int index)
	{
		// Checking the flag first keeps an empty list from being indexed while sounds are off.
		if (this.sounds_enabled && this.soundSources [index] != null)
			this.soundSources [index].Play ();
	}
}
