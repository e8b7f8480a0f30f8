/*
 * Drives one quiz button. It shows up to three stars and either a number or a lock sprite. A click
 * either asks the menu for its locked message or stores quizNumber under CurrentQuiz and loads
 * GameScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class QuizItem : MonoBehaviour {


	public int stars;
	public Image[] starImage;
	public Sprite numberSp;
	public Sprite lockedSp;
	public Image lockedOrNumber;
	public Text numberText;
	public int quizNumber;
	public bool locked = true;
	public QuizMenuScript menuScript;

	// Use this for initialization
	void Start () {
		// Keeps the sprite set in the scene as the number sprite before SetPlayOrLocked can
		// replace it, so unlocking can restore it.
		numberSp = lockedOrNumber.sprite;
		SetStars (stars);
		SetPlayOrLocked (locked);
	}
	
	public void SetPlayOrLocked (bool locked) {
		this.locked = locked;
		if (locked) {
			lockedOrNumber.sprite = lockedSp;
			// The number text is hidden while the lock sprite shows.
			numberText.enabled = false;
		}
		else {
			lockedOrNumber.sprite = numberSp;
			numberText.enabled = true;
		}
	}

    public void OnClick() {
		if (locked) {
			menuScript.ShowLockedMessage ();
		}
		else {
			PlayerPrefs.SetInt ("CurrentQuiz", quizNumber);
			SceneManager.LoadScene ("GameScene");
		}
    }

	public void SetNumber(int number) {
		numberText.text = string.Empty + number;
	}

	/// <summary>
	/// Enables the first starsNumber of three star images; starImage needs at least three entries.
	/// </summary>
	public void SetStars(int starsNumber) {
		for (int x = 0; x < 3; ++x) {
			if (x < starsNumber) {
				starImage [x].enabled = true;
			}
			else {
				starImage [x].enabled = false;
			}
		}
	}
}
