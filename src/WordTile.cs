/*
 * Represents one crossword cell: its letter, its revealed state and the layer it returns to. When
 * the pointer's trigger touches it, it colours itself and reports the first touch to its parent
 * Word. EnableTile shows its letter. A tile linked through sharesInfoWith copies that tile's
 * revealed state on enable and asks the parent word to recheck completion. It also runs in edit
 * mode.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[Serializable]
public class WordTile : MonoBehaviour {

	public string letter = string.Empty;
	private SpriteRenderer sprite;
	public Color normal;
	public Color pressed;
	public bool isEnabled;
	public bool isSelected;
	private TextMesh text;
	public LayerMask defaultLayer;
	private Word parent;
	private bool animationStarted = false;

	public WordTile sharesInfoWith;

    private void Start() {
        Init();
        if (isEnabled)
        {
            EnableTile();
        }
		// Init(let, en, firstOrLast) has already captured the layer that ResetLayer restores, so
		// EnableTile above keeps it. It holds a layer index, not a bit mask.
		defaultLayer = gameObject.layer;
    }


    void Update () {

	}

	/// <summary>
	/// Caches the sprite, text and parent Word and blanks the text. EnableTile calls this again, so
	/// revealing works even before Start.
	/// </summary>
	void Init () {
		sprite = GetComponentInChildren<SpriteRenderer> ();
		text = GetComponentInChildren<TextMesh> ();
		text.text = string.Empty;
		parent = transform.parent.GetComponent<Word> ();
	}

	public void EnableTile () {
		Init ();
		text.text = letter;
		sprite.color = pressed;
		isEnabled = true;
		// Restores the saved layer, undoing SetLayer or SetUnselectable.
		gameObject.layer = defaultLayer;
	}

	public void Init (string let, bool en, bool firstOrLast) {
		letter = let;
		isEnabled = en;
		if (firstOrLast) {
			gameObject.layer = LayerMask.NameToLayer ("FirstOrLast");
		}
		defaultLayer = gameObject.layer;
	}

	public void CombineWith(GameObject obj) {
		sharesInfoWith = obj.GetComponent<WordTile> ();
	}

	public void SetSharedTile(GameObject tile) {
		sharesInfoWith = tile.GetComponent<WordTile> ();
	}

	public void Reset () {
		// Revealed tiles keep the pressed colour; only hidden ones go back to normal.
		if (!isEnabled) {
			sprite.color = normal;
		}
		isSelected = false;
		ResetLayer ();
	}

	public void ResetLayer() {
		gameObject.layer = defaultLayer;
	}

	public void SetUnselectable () {
		gameObject.layer = LayerMask.NameToLayer ("Default");
	}

	public void SetLayer() {
		gameObject.layer = LayerMask.NameToLayer ("CanBeSelected");
	}

	void OnTriggerEnter2D(Collider2D collision) {
		sprite.color = pressed;
		// isSelected lets each tile count once per drag, until Reset clears it.
		if (!isSelected) {
			parent.UpdateSelected ();
		}
		isSelected = true;
	}

	public void Animate(float timeDif) {
		Animation anim = GetComponentInChildren<Animation> ();
		// Starts TileAnimation at time -timeDif, so Word's 0.1-second steps stagger the tiles.
		anim ["TileAnimation"].time = -timeDif;
		anim.Sample ();
		anim.Play ("TileAnimation");
		animationStarted = true;
	}

	void OnDisable() {
		// Sets a started animation to time 2 and samples it on disable, then clears the flag.
		if (animationStarted) {
			Animation anim = GetComponentInChildren<Animation> ();
			anim["TileAnimation"].time = 2f;
			anim.Sample ();
			anim.Play ("TileAnimation");
			animationStarted = false;
		}
	}

	void OnEnable() {
		// If the linked tile was revealed while this one was inactive, this tile is revealed too
		// and the word rechecks completion.
		if (sharesInfoWith != null) {
			if (!isEnabled && sharesInfoWith.isEnabled) {
				EnableTile ();
				parent.CheckIfEnabled ();
			}
		}
	}
}
