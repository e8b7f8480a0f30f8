/*
 * Plays its clip each time the object is enabled while SoundsOn is 1, adding an AudioSource if
 * none exists.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour {

	private AudioSource source{ get { return GetComponent<AudioSource>(); }}
	public AudioClip sound;
	// Use this for initialization
	void Start () {
		if (source == null) {
			gameObject.AddComponent<AudioSource>();
		}
		source.clip = sound;
		source.playOnAwake = false;
	}
	void OnEnable() {
		if (PlayerPrefs.GetInt ("SoundsOn", 1) == 1) {
			// Calling Start here ensures a source exists even when OnEnable runs before Start.
			Start ();
			source.PlayOneShot (sound);
		}
	}
}
