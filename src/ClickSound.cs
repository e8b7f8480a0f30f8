/*
 * Adds an AudioSource when it starts and plays the assigned clip each time the Button on the same
 * object is clicked, unless the "SoundsOn" preference has been set to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickSound : MonoBehaviour
{
    private Button button { get { return GetComponent<Button>(); } }

    private AudioSource source { get { return GetComponent<AudioSource>(); } }

    public AudioClip sound;

    private void Start()
    {
        gameObject.AddComponent<AudioSource>();

        source.clip = sound;
        source.playOnAwake = false;

        button.onClick.AddListener(() => PlaySound());
    }

    private void PlaySound()
    {
        if (PlayerPrefs.GetInt("SoundsOn", 1) == 1)
        {
            source.PlayOneShot(sound);
        }
    }
}
