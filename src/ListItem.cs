/*
 * Drives one entry in the group list. Start shows its medal count and lock state. A click either
 * shows the menu's locked message or stores groupNumber under CurrentGroup and loads the QuizMenu
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ListItem : MonoBehaviour {

	public int medals;
	public Image[] medalImage;
	public Sprite playSp;
	public Sprite lockedSp;
	public Image lockedOrPlay;
	public int groupNumber;
	public bool locked = true;
	public GroupMenuScript canvasScript;

	// Use this for initialization
	void Start () {
		setMedals (medals);
		SetPlayOrLocked (locked);
	}
	
	/// <summary>
	/// Stores the flag so OnClick can branch, then shows lockedSp at half scale or playSp at 0.35
	/// scale.
	/// </summary>
	public void SetPlayOrLocked (bool locked) {
		this.locked = locked;
		if (locked) {
			lockedOrPlay.sprite = lockedSp;
			lockedOrPlay.transform.localScale = new Vector3 (0.5f,0.5f,1f);
		}
		else {
			lockedOrPlay.sprite = playSp;
			lockedOrPlay.transform.localScale = new Vector3 (0.35f, 0.35f, 1f);
		}
	}

    public void OnClick() {
		if (locked) {
			canvasScript.ShowLockedMessage ();
		}
		else {
			PlayerPrefs.SetInt ("CurrentGroup", groupNumber);
			SceneManager.LoadScene ("QuizMenu");
		}
    }

	/// <summary>
	/// Shows the first medalsNumber of three medal images, so 2 enables indexes 0 and 1 and hides
	/// 2; medalImage needs at least three entries.
	/// </summary>
	public void setMedals(int medalsNumber) {
		for (int x = 0; x < 3; ++x) {
			if (x < medalsNumber) {
				medalImage [x].enabled = true;
			}
			else {
				medalImage [x].enabled = false;
			}
		}
	}
}
