/*
 * Appends the overall quiz number to the quiz screen title, and goes back to QuizMenu on the back
 * button or Escape.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NormalScreenController : MonoBehaviour {

	public GameObject quiz;
	public Text title;
	// Use this for initialization
	void Start () {
		int quizNumber = PlayerPrefs.GetInt ("CurrentQuiz", 0);
		int groupNumber = PlayerPrefs.GetInt ("CurrentGroup", 0);
		// Groups hold nine quizzes each: group 1, quiz 2 gives 1*9+2+1 = 12, added after the
		// existing title text.
		title.text = title.text + ((groupNumber * 9) + quizNumber + 1);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			OnBackButtonClick ();
		}
	}

	public void OnBackButtonClick() {
		SceneManager.LoadScene ("QuizMenu");
	}
}
