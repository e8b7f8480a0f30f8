/*
 * Rewinds the PopUpInfo animation to its first frame on every enable, but plays it only on the
 * first enable.
 */
using UnityEngine;

public class PopUpInfo : MonoBehaviour {

	public Animation anim;
	private bool shown = false;
	// Use this for initialization
	void OnEnable () {
		
		anim ["PopUpInfo"].time = 0f;
		anim.Sample ();
		if (!shown) {
			shown = true;
			anim.Play ("PopUpInfo");
		}
	}
}
