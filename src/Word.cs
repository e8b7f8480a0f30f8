/*
 * Holds one crossword entry and its tile children. InitWord stores the clue and answer and fills a
 * shuffled pool of 14 letters: the answer's letters plus random capitals. As the pointer touches
 * its tiles, UpdateSelected counts them and steers the TouchInput. On release, ResetTiles sends
 * the word to the GameController when the touched count equals the answer length, then clears the
 * selection. The z position marks state: 0 idle, -2 while being dragged, -3 completed or partly
 * revealed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Word : MonoBehaviour {
	
	public string question = string.Empty;
	public string answer = string.Empty;

	public bool vertical;
	public int selected;
	public bool completed;
	public char[] letterOptions;
	private WordTile[] children;
	public string word;
	private TouchInput touchInput;

	private GameController gameController;

	void Start () {
		// Needs a TouchInput on the parent and a GameController in the scene. Tiles come in
		// hierarchy order, which the per-letter methods use as letter order.
		touchInput = transform.parent.GetComponent<TouchInput> ();
		children = GetComponentsInChildren<WordTile> ();
		gameController = FindObjectOfType<GameController> ();
	}

	// Update is called once per frame
	void Update () {
	}

	public void InitWord (string question, string answer, bool vertical) {
		letterOptions = new char[14];
		this.question = question;
		this.answer = answer;
		this.vertical = vertical;

		char[] ansChars = answer.ToCharArray ();
		for (int z = 0; z < answer.Length; ++z) {
			letterOptions [z] = ansChars [z];
		}
		for (int z = answer.Length; z < 14; ++z) {
			// Integer Random.Range excludes its upper bound, so 'Z' + 1 lets Z be chosen.
			letterOptions [z] = (char)UnityEngine.Random.Range ((int)'A', (int)'Z' + 1);
		}
		ShuffleLetters ();
	}

	/// <summary>
	/// Uses each enabled tile's letter and / for each tile not enabled, so tiles C, hidden, T give
	/// C/T.
	/// </summary>
	public void PrepareWordString() {
		word = string.Empty;
		foreach (WordTile child in children) {
			if (child.isEnabled) {
				word += child.letter;

			} else {
				word += "/";
			}
		}
	}

	private void PrepareDataForAnswer() {
		PrepareWordString ();
		gameController.WordSelected (this);
	}

	public void ResetTiles() {
		if (!completed) {
			// Completed words stay at z -3; all others drop back to z 0.
			transform.position = new Vector3 (transform.position.x, transform.position.y, 0);
		}
		// Submits only when exactly as many tiles were touched as the answer has letters.
		if (selected == answer.Length) {
			PrepareDataForAnswer ();
		}

		foreach (WordTile child in children) {
			child.Reset ();
			selected = 0;
		}
	}

	public void SetUnselectable(bool yes) {
		if (yes) {
			foreach (WordTile child in children) {
				child.SetUnselectable ();
			}
		}
		else {
			foreach (WordTile child in children) {
				child.ResetLayer ();
			}
		}
	}

	public void EnableAllTheTiles() {
		transform.position = new Vector3 (transform.position.x, transform.position.y, -3);
		foreach (WordTile child in children) {
			child.EnableTile ();
			completed = true;
		}
	}

	public void CheckIfEnabled() {

		int enabledTiles = 0;
		foreach (WordTile child in children) {
			if (child.isEnabled) {
				enabledTiles++;
			}
		}
		// Marks the word completed and raises it to z -3 once its count of enabled tiles equals
		// the answer length.
		if (enabledTiles == answer.Length) {
			transform.position = new Vector3 (transform.position.x, transform.position.y, -3);
			completed = true;
		}
	}

	public void EnableTile(int index) {
		transform.position = new Vector3 (transform.position.x, transform.position.y, -3);
		children [index].EnableTile();
	}
		
	public void SetCollLayer() {
		foreach (WordTile child in children) {
			child.SetLayer ();
		}
	}

	public void UpdateSelected() {
		SetCollLayer ();
		selected++;
		// From the second touched tile on, the word rises to z -2 and the pointer locks onto an
		// axis.
		if (selected >= 2) {
			transform.position = new Vector3 (transform.position.x, transform.position.y, -2);
			touchInput.MoveToPoint ();
		}
		// Each call moves orientation one step: down for vertical words, up for horizontal ones.
		touchInput.SetOrientation(vertical, selected);
	}

	private void ShuffleLetters () {
		for (int x = letterOptions.Length -1; x > 0; --x) {
			// Range(0, x) excludes x, so each step swaps slot x with an earlier slot.
			int random = UnityEngine.Random.Range (0, x);
			char temp = letterOptions [x];
			letterOptions [x] = letterOptions [random];
			letterOptions [ random] = temp;
		}
	}

	public void Animate () {
		StartCoroutine (WaitAndAnimate());
	}

	public void LoadWordState(string givenAnswer) {

		// A matching saved answer reveals every tile and completes the word. Otherwise a tile is
		// revealed where the saved character matches the answer at that position, so C/T against
		// CAT reveals the first and last tiles. givenAnswer needs at least as many characters as
		// there are tiles.
		if (answer.Equals (givenAnswer)) {
			EnableAllTheTiles ();
		}
		else {
			char[] givenChars = givenAnswer.ToCharArray ();
			char[] ansChars = answer.ToCharArray ();
			int pos = 0;
			foreach (WordTile child in children) {
				if (givenChars[pos] == ansChars [pos]) {
					child.EnableTile ();
				}
				++pos;
			}
		}
	}

	IEnumerator WaitAndAnimate() {
		// After a short delay, each tile starts its animation 0.1 seconds later than the tile
		// before it.
		yield return new WaitForSeconds(.05f);
		float dif = 0;
		foreach (WordTile child in children) {
			child.Animate (dif);
			dif += 0.1f;
		}
	}
}
