/*
 * Builds the quiz menu for the group in CurrentGroup. Start sets the title and collects the child
 * QuizItems. The first Update then reads each quiz's saved stars, sets its number and stars,
 * unlocks the next quiz, and shows the group's star total.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class QuizMenuScript : MonoBehaviour {
    public Text title;
	public Text totalStars;
	private QuizItem[] quizItems;
	public GameObject popUpMessage;
	public bool loadData = true;

	private readonly string[] groupNames = {"Primer Grupo", "Segundo Grupo", "Tercer Grupo", "Cuarto Grupo", "Quinto Grupo", 
		"Sexto Grupo", "Séptimo Grupo", "Octavo Grupo", "Noveno Grupo", "Décimo Grupo", "Undécimo Grupo", "Duodécimo Grupo"};
	// Use this for initialization
	void Start () {
		int groupNumber = PlayerPrefs.GetInt ("CurrentGroup", 0);
		// CurrentGroup indexes the twelve names, so it must be in 0 to 11.
		title.text = groupNames [groupNumber];
		quizItems = GetComponentsInChildren<QuizItem> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Waiting for Update lets each QuizItem's Start, which applies its own stars and lock
		// state, run first so it cannot overwrite what LoadData sets.
		if (loadData) {
			LoadData ();
			loadData = false;
		}

		if (Input.GetKeyDown (KeyCode.Escape)) {
			OnBackClick ();
		}
	}

	private void LoadData() {
		int groupNumber = PlayerPrefs.GetInt ("CurrentGroup", 0);
		int acuStars = 0;
		for (int x = 0; x < quizItems.Length; ++x) {
			// Keys look like Group0Quiz3Stars, and a missing key counts as zero stars.
			int currStars = PlayerPrefs.GetInt ("Group"+groupNumber+"Quiz"+x+"Stars", 0);
			acuStars += currStars;
			quizItems [x].SetStars (currStars);
			quizItems [x].SetNumber ((groupNumber * 9) + x+1);

			// Two or more stars unlock the next quiz. The x + 1 <= 8 test stops at index 8, so the
			// ninth quiz unlocks nothing. Nothing is relocked here.
			if (currStars >= 2 && x + 1 <= 8) {
				quizItems [x + 1].SetPlayOrLocked (false);
			}
		}
		totalStars.text = string.Empty + acuStars;
	}

    public void ShowLockedMessage() {
		popUpMessage.SetActive (true);
    }

	public void PopUpButtonClick() {
		popUpMessage.SetActive (false);
	}

	public void OnBackClick() {
		SceneManager.LoadScene ("GroupMenu");
	}
}
