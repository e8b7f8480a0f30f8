/*
 * Rewinds and replays the PopUpMessage animation every time the object is enabled.
 */
using UnityEngine;

public class PopUpMessage : MonoBehaviour {


	public Animation anim;

    // Use this for initialization
    void OnEnable () {
		anim ["PopUpMessage"].time = 0f;
		anim.Sample ();
		anim.Play ("PopUpMessage");
	}
}
