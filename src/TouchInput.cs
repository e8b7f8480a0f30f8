/*
 * Moves a collider pointer that follows the mouse or touch over the crossword grid. While the
 * button is held, the pointer's collider touches tiles. Word.UpdateSelected then calls
 * SetOrientation and, from the second tile on, MoveToPoint, which first locks the pointer to one
 * axis and then stretches it along that axis. On release the pointer snaps to the input and its
 * layer, scale and orientation reset. Every child Word then gets ResetTiles, which submits a fully
 * selected word.
 */
using UnityEngine;

public class TouchInput : MonoBehaviour {

	private Vector3 inputPosition;
	private BoxCollider2D pointerCollider;

	public Word selectedWord;
	public bool down;
	/// <summary>
	/// Zero means free movement; below zero means vertical and above zero horizontal. Each touched
	/// tile moves it one step.
	/// </summary>
	public int orientation;
	public GameObject inputPointer;
	public Component[] words;
	public bool horizontal = false;
	public bool moveToDirection = false;
	private Vector3 defaultScale;

	public void SetOrientation(bool vertical, int selected) {
		inputPointer.layer = LayerMask.NameToLayer ("CanBeSelected");
		if (vertical) {
			orientation--;
		} else {
			orientation++;
		}
	}

	void Start () {
		pointerCollider = inputPointer.GetComponent<BoxCollider2D> ();
		words = GetComponentsInChildren<Word> ();
		defaultScale = inputPointer.transform.localScale;
	}

	public void SetSelectedWord(Word word) {
		selectedWord = word;
	}

	public void MoveToPoint() {
		moveToDirection = true;

		if (orientation < 0) {
			horizontal = false;
		} else {
			horizontal = true;
		}
	}

	// Update is called once per frame
	void Update () {
		inputPosition = Input.mousePosition;
		inputPosition = Camera.main.ScreenToWorldPoint (inputPosition);
		inputPosition.z = 0;

		if (orientation == 0) {
			// With no axis yet, the pointer follows the input at up to 20 units per second.
			inputPointer.transform.position = Vector3.MoveTowards(inputPointer.transform.position, inputPosition,20*Time.deltaTime);
		}
		else {
			// Once MoveToPoint has run, the pointer grows along its axis by 80 scale units per
			// second instead of moving.
			if (moveToDirection) {
				if (orientation > 0) {
					inputPointer.transform.localScale += new Vector3 (80 * Time.deltaTime,0,0);
				}
				else {
					inputPointer.transform.localScale += new Vector3 (0,80 * Time.deltaTime,0);
				}
			}
			else {
				// Before that, it slides only along the word's axis at up to 10 units per second.
				if (orientation < 0) {
					inputPointer.transform.position = Vector3.MoveTowards(inputPointer.transform.position, 
						new Vector3(inputPointer.transform.position.x,inputPosition.y, inputPosition.z),10*Time.deltaTime);
				}
				else {
					inputPointer.transform.position = Vector3.MoveTowards(inputPointer.transform.position,
						new Vector3(inputPosition.x, inputPointer.transform.position.y, inputPosition.z), 10*Time.deltaTime);
				}
			}
		}

		if (Input.GetMouseButton(0)) {
			// On the first held frame the pointer jumps to the input; after that it follows the
			// movement rules above.
			if (!down) {
				inputPointer.transform.position = inputPosition;
			}
			pointerCollider.enabled = true;
			down = true;
		}
		else {
			inputPointer.transform.position = inputPosition;
			// down is cleared below, so words are reset only on the frame the button is released.
			if (down) {
				foreach (Word word in words) {
					word.ResetTiles ();
				}
			}
			inputPointer.layer = LayerMask.NameToLayer ("FirstOrLast");
			orientation = 0;
			down = false;
			inputPointer.transform.localScale = defaultScale;
			moveToDirection = false;
			pointerCollider.enabled = false;
		}
	}
}
