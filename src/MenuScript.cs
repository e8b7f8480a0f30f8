/*
 * Runs the main menu. It keeps a sound flag in PlayerPrefs under SoundsOn, matches the sound
 * button sprite to it, and plays a clip on start when sound is on. It also opens the GroupMenu
 * scene or an Android share chooser with a fixed subject and text. Start must run first, because
 * it loads soundsOn and adds the AudioSource that source looks up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuScript : MonoBehaviour {

	public Sprite soundOn;
	public Sprite soundOff;
	public Button soundBtn;

	private bool soundsOn;

	/// <summary>
	/// Looks the AudioSource up on every access, so it returns null until Start has added one.
	/// </summary>
	private AudioSource source{ get { return GetComponent<AudioSource>(); }}
	public AudioClip sound;

	private string subject = "Crucigramas";
	private string body = "Echa un vistazo a este nuevo juego y disfrutar de las mejores crucigramas "+
		"https://play.google.com/store/apps/details?id=com.Teltavia.crucigramas";

	
	// Use this for initialization
	void Start () {
		// A missing key reads as -1 here, so the first launch stores 1 and sound starts switched
		// on.
		if (PlayerPrefs.GetInt ("SoundsOn", -1) == -1) {
			PlayerPrefs.SetInt ("SoundsOn", 1);
		}
		soundsOn = 1 == PlayerPrefs.GetInt ("SoundsOn", 1);
		SetSoundButton ();
		// Clears AdsInit to 0 each time the menu starts.
		PlayerPrefs.SetInt ("AdsInit", 0);
		gameObject.AddComponent<AudioSource>();
		source.clip = sound;
		source.playOnAwake = false;

		if (PlayerPrefs.GetInt ("SoundsOn", 1) == 1) {
			source.PlayOneShot (sound);
		}
	}
	
	void SaveSettings ()
	{
		if (soundsOn) {
			PlayerPrefs.SetInt ("SoundsOn", 1);
		}
		else {
			PlayerPrefs.SetInt ("SoundsOn", 0);
		}
	}

	private void SetSoundButton () {
		if (soundsOn) {
			soundBtn.image.sprite = soundOn;
		}
		else {
			soundBtn.image.sprite = soundOff;
		}
	}

    public void OnPlayClick()
    {
		SceneManager.LoadScene ("GroupMenu");
    }

	public void OnShareClick() {
		StartCoroutine (ShareAndroidText ());
	}

	IEnumerator ShareAndroidText() {

		// Waits for the end of the current frame before building the intent.
		yield return new WaitForEndOfFrame();
		

		//Create intent for action send
		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		// Builds an ACTION_SEND text/plain intent that carries subject and body. It then hands the
		// intent to the platform chooser through Unity's current activity.
		AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
		intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

		intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), body);

		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

		//call createChooser method of activity class
		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, "Share Via");
		currentActivity.Call ("startActivity", jChooser);
	}

	/// <summary>
	/// Flips the flag, then updates the sprite and saves it. Other scripts, such as PlaySound, read
	/// SoundsOn when they are about to play.
	/// </summary>
	public void OnSoundClick() {
		soundsOn = !soundsOn;
		SetSoundButton ();
		SaveSettings ();
	}
}
