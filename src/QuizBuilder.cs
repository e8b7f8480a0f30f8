using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a quiz prefab from its data text, one word a line in child order:
/// "H|V column row ANSWER question". The root holds the TouchInput and, as its first child, the
/// pointer; each word's tiles sit at (column, -row), and two tiles on one cell are joined.
/// </summary>
public static class QuizBuilder {

	public static GameObject Build (string text) {
		GameObject quiz = new GameObject ("Quiz");
		TouchInput touchInput = quiz.AddComponent<TouchInput> ();

		// The pointer starts on the FirstOrLast layer, so a drag can only begin on an end tile. It is
		// small, so it never overlaps two tiles as it enters one.
		GameObject pointer = new GameObject ("Pointer");
		pointer.transform.SetParent (quiz.transform);
		BoxCollider2D pointerCollider = pointer.AddComponent<BoxCollider2D> ();
		pointerCollider.size = new Vector2 (0.2f, 0.2f);
		pointerCollider.enabled = false;
		pointer.AddComponent<Rigidbody2D> ();
		pointer.layer = LayerMask.NameToLayer ("FirstOrLast");
		touchInput.inputPointer = pointer;

		Dictionary<Vector2, WordTile> cells = new Dictionary<Vector2, WordTile> ();
		foreach (string line in text.Split ('\n')) {
			string[] parts = line.Trim ().Split (new char[] {' '}, 5);
			if (parts.Length < 5) {
				continue;
			}
			bool vertical = parts [0] == "V";
			int column = int.Parse (parts [1]);
			int row = int.Parse (parts [2]);
			string answer = parts [3];

			GameObject wordObject = new GameObject ("Word " + answer);
			wordObject.transform.SetParent (quiz.transform);
			wordObject.AddComponent<Word> ().InitWord (parts [4], answer, vertical);

			for (int i = 0; i < answer.Length; ++i) {
				Vector2 cell = vertical ? new Vector2 (column, row + i) : new Vector2 (column + i, row);
				GameObject tile = new GameObject ("Tile");
				tile.transform.SetParent (wordObject.transform);
				tile.transform.position = new Vector3 (cell.x, -cell.y, 0);
				tile.AddComponent<SpriteRenderer> ();
				tile.AddComponent<BoxCollider2D> ();
				tile.AddComponent<Animation> ();
				GameObject letter = new GameObject ("Letter");
				letter.transform.SetParent (tile.transform);
				letter.AddComponent<TextMesh> ();

				WordTile wordTile = tile.AddComponent<WordTile> ();
				wordTile.normal = Color.white;
				wordTile.pressed = new Color (1f, 0.8f, 0.3f);
				wordTile.Init (answer.Substring (i, 1), false, i == 0 || i == answer.Length - 1);
				if (cells.ContainsKey (cell)) {
					wordTile.CombineWith (cells [cell].gameObject);
					cells [cell].CombineWith (tile);
				}
				cells [cell] = wordTile;
			}
		}
		return quiz;
	}
}
