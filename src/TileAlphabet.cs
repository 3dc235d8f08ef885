/*
 * A letter-picker tile: it falls into place on creation, and when clicked it marks itself as the
 * only selected sibling, copies its letter onto the parent Alphabet's tile_to and plays the swap
 * pulse on both tiles. It hands the letter to Star through newLetter. Its mouse-up and mouse-over
 * handlers do nothing, so word building does not apply.
 */
using UnityEngine;

public class TileAlphabet : Tile {
	Tile tileToSwap;
	Star star;

	/// <summary>
	/// Looks up board itself because this Awake runs in place of Tile's; the tile falls to 38 units
	/// above its grid position at speed 200.
	/// </summary>
	void Awake(){
		star = GameObject.Find ("star_").GetComponent<Star> ();
		board = GameObject.Find ("Board").GetComponent<Board> ();

		StartCoroutine (FallTile (board.ShiftCoordinates (coords.x, coords.y).y + 38, 200.0f));

		star.newLetter = GetComponentInChildren<TextMesh>().text;
	}

	public override void OnMouseUp(){
		// nothing
	}

	public override void OnMouseDown(){
		TileAlphabet[] olds = transform.parent.GetComponentsInChildren<TileAlphabet> ();
						// resets any colors: 
		foreach (TileAlphabet old in olds) {
						old.SetRareColor ();
						old.selected = false;
				}
						// this tile
		renderer.material.color = colSelected.ToColor ();
		selected = true;

							// sets it to big tile:
		transform.parent.GetComponent<Alphabet> ().tile_to.GetComponentInChildren<TextMesh> ().text = GetComponentInChildren<TextMesh> ().text;
		transform.parent.GetComponent<Alphabet> ().tile_to.CheckIfRare ();

		transform.parent.GetComponent<Alphabet> ().tile_to.SetRareColor ();

							// swapping animation:
		star.newLetter = GetComponentInChildren<TextMesh> ().text;
		StartCoroutine (JustSwapped (this));
		StartCoroutine (JustSwapped (transform.parent.GetComponent<Alphabet> ().tile_to));
	}

	public override void OnMouseOver(){
		// do nothing
	}
}
