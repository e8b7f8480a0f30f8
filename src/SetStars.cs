/*
 * Shows a row of star images. AddStar reveals one star with an animation after waitTime.
 * SetStarsTo sets the count at once. Both only raise currentEnabled and never lower it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetStars : MonoBehaviour {
    public Image[] stars;
    public int currentEnabled;
    public float waitTime = 0.5f;

    public void AddStar(int pos) {
        Debug.Log("Pos" + pos);
        // Only a higher position starts an animation. pos is 1-based, so AddStar(2) shows stars[1]
        // after waitTime.
        if (pos > currentEnabled) {
            currentEnabled = pos;
            StartCoroutine (WaitAndAnimate(pos));
        }
    }

    IEnumerator WaitAndAnimate(int pos) {

        yield return new WaitForSeconds (waitTime);

		stars [pos-1].enabled = true;
		stars [pos-1].GetComponent<Animation> ().Play ("StarAnimation");
    }

    public void SetStarsTo(int numberOfStars) {
        if (currentEnabled <= numberOfStars) {
            currentEnabled = numberOfStars;

			for (int x = 0; x < stars.Length; ++x) {
				if (x < numberOfStars) {
					stars [x].enabled = true;
				}
				else {
					stars [x].enabled = false;
				}
			}
		}
    }

	/// <summary>
	/// Sets each shown star's StarAnimation to time 2 and samples it, so a star disabled
	/// mid-animation is left at that later pose.
	/// </summary>
	void OnDisable() {
		for (int x = 0; x < currentEnabled; ++x) {
			Animation anim = stars [x].GetComponent<Animation> ();
			anim["StarAnimation"].time = 2f;
			anim.Sample ();
			anim.Play ("StarAnimation");
		}
	}
}
