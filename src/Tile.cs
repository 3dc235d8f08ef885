/*
 * Represents one letter cell on an offset-column hexagonal grid owned by Board: it derives its
 * colors from the game type, finds up to six neighbors by coordinates, and lets the player build a
 * word in board.word by dragging or tapping across adjacent tiles. The mouse handlers add or trim
 * tiles and post notifications such as "TileAddedToWord" and "WordEnded" through
 * NotificationManager. Coroutines animate falling, rising, being kicked off the board, shifting a
 * column, blinking and a swap pulse. The falling, rising, kicking and shifting coroutines post a
 * notification when they are done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tile : MonoBehaviour {

	/// <summary>
	/// Column x and row y on the board; the parity of x chooses the neighbor offsets in
	/// SetNeighbors and the pivot in ShiftTileAside.
	/// </summary>
	public Vector2 coords = new Vector2 ();
	public bool selected = false;
	public string letter = string.Empty;
	/// <summary>
	/// Hue in 0..1 set by SetColor; Start reuses it for the selected, rare and neighbor-highlight
	/// colors.
	/// </summary>
	public float colAvg  = 0f;
	public HSBColor colSelected;
	public HSBColor colDeselect;
	public HSBColor colRareLett;
	public HSBColor colRareSele;
	HSBColor colNeighSel;
	public HSBColor colWarning0;
	public HSBColor colWarning1;
	public HSBColor colWarning2;
	public HSBColor colOnTStart;
	public Board board;
	/// <summary>
	/// Scratch slot reused by every lookup in SetNeighbors.
	/// </summary>
	private Tile tile;
	/// <summary>
	/// Adjacency list; KickTile removes this tile from each neighbor's list so the remaining tiles
	/// stop linking to it.
	/// </summary>
	public List<Tile> neighbors;
	public bool rareLetter			   = false;
	public bool semirareLetter		   = false;
	public bool playerUsedAStarOnThis  = false;
	public bool playerUsedAPlusOnThis  = false;
	public bool wordContainsThis       = false;
	public bool warningTile            = false;

	void Awake(){
		board = GameObject.Find ("Board").GetComponent<Board> ();
	}

	void Start () {
		// SetColor must run first because the next lines read colAvg and colDeselect.b; in game
		// type 0 this gives colSelected = (0.1, 0.5, 0.85).
		SetColor ();
		colSelected = new HSBColor (colAvg, 0.5f, colDeselect.b);
		// Saturation 0 makes rare letters grey at the same brightness as the normal color.
		colRareLett = new HSBColor (colAvg, 0.0f, colDeselect.b);
		colRareSele = new HSBColor (colAvg, 0.5f, colDeselect.b);
		colNeighSel = new HSBColor (colAvg, 0.4f, colDeselect.b); 

		// Warning colors share hue 0 and brightness 0.88, with saturation rising 0.22, 0.44, 0.55.
		colWarning0 = new HSBColor (0.0f, 0.22f, 0.88f);
		colWarning1 = new HSBColor (0.0f, 0.44f, 0.88f);
		colWarning2 = new HSBColor (0.0f, 0.55f, 0.88f);

		// Rarity must be known before SetRareColor picks the starting color.
		CheckIfRare ();
		SetRareColor ();
	}

	public void CheckIfRare(){
		// Reads the first character of child 0's TextMesh, so that text must be non-empty; both
		// flags are evaluated independently.
		if (Dict.instance.rareLetters.Contains (transform.GetChild (0).GetComponent<TextMesh> ().text [0])) {
			rareLetter = true;
		} else {
			rareLetter = false;
		}
		if (Dict.instance.semirareLetters.Contains (transform.GetChild (0).GetComponent<TextMesh> ().text [0])) {
			semirareLetter = true;
		} else {
			semirareLetter = false;
		}
	}

	public IEnumerator FallTile(float toPosition, float speed){
		Vector3 oldPos = gameObject.transform.position;
		// Stops 10 units above the target and snaps there; per frame speed is multiplied by
		// 1.0–1.1 plus 0.01/(row+0.5), so row 0 gains an extra 0.02 and row 3 about 0.0029.
		while(gameObject.transform.position.y>toPosition+10){
			speed  *= Random.Range (1.0f, 1.1f) + 0.01f / (coords.y + 0.5f);
			gameObject.transform.position = new Vector3(oldPos.x, 
			                                            gameObject.transform.position.y - Time.deltaTime * speed, 
			                                            oldPos.z);
			yield return null;
		}
		gameObject.transform.position = new Vector3(oldPos.x, toPosition, oldPos.z);

		NotificationManager.instance.PostNotification (this, "TileFell");
	}

	public IEnumerator UnFallTile(float toPosition, float speed){
		Vector3 oldPos = gameObject.transform.position;
			// Exits once at or above the target, so the last step may overshoot before the snap
			// below.
			while(gameObject.transform.position.y < toPosition){
				speed  *= Random.Range (1.0f, 1.1f) + 0.01f / (coords.y + 0.5f);
				gameObject.transform.position = new Vector3(oldPos.x, 
				                                            gameObject.transform.position.y + Time.deltaTime * speed, 
				                                            oldPos.z);
				yield return null;
			}
			gameObject.transform.position = new Vector3(oldPos.x, toPosition, oldPos.z);
		
		NotificationManager.instance.PostNotification (this, "TileUnFell");
	}


	public IEnumerator KickTile(){
		Vector3 oldPos = gameObject.transform.position;
		// Each kicked tile decrements the shared counter before waiting, which staggers the kicks:
		// with 3 pending, the first gets count 2, pitch 3 and a 0.2 s delay.
		board.visuallyKickedTilesCount--;
		GameManager.instance.sounds [3].pitch = 1 + board.visuallyKickedTilesCount;
		yield return new WaitForSeconds(board.visuallyKickedTilesCount / 10.0f);
		if (!GameManager.instance.gameOver) {
						GameManager.instance.sounds [3].Play ();
		}
		float startSpeed = 2.5f;
		float flyDuration = 0.0f;
		float x = 0.0f;
		float y = 0.0f;
		// 1.4–1.6 radians is close to straight up, so the tile rises with a slight sideways drift;
		// the squared term in y bends the path into a falling parabola.
		float angle = Random.Range (1.4f, 1.6f);
		float seed = Random.Range (-0.5f, 0.5f);
		while(gameObject.transform.position.y > -700.0f){
			flyDuration += 0.17f;
			x = startSpeed * flyDuration * Mathf.Cos (angle);
			y = startSpeed * flyDuration * Mathf.Sin (angle) - Mathf.Pow(flyDuration, 2) / 1.2f;
			// Scaling by Time.deltaTime*60 keeps the speed near the per-frame values at 60 fps; z
			// decreases by the same factor.
			gameObject.transform.position += new Vector3 (x, y, -1.0f) * Time.deltaTime * 60;
			gameObject.transform.Rotate (0,0,seed);
			// This is true as soon as the tile is below 10 units above its start, which includes
			// the first frames; the Contains test makes the detach run only once.
			if(gameObject.transform.position.y < oldPos.y + 10 && board.tiles.Contains(this)){
				foreach(Tile tile in neighbors){
					tile.neighbors.Remove(this);
				}
				board.tiles.Remove(this);
				// The tile has just left board.tiles, so RemoveTileFromWord skips its color reset
				// and only drops it from the word and posts the notification.
				RemoveTileFromWord();
				board.neighbTilesExtraRemove.Remove(this);
				NotificationManager.instance.PostNotification(this, "TileKicked");
			}
			yield return null;
		}
		Destroy (gameObject);
	}

	public IEnumerator ShiftTileAside(bool toRight, float speed){
		// The collider is off during the roll so the moving tile receives no mouse events.
		gameObject.GetComponent<SphereCollider> ().enabled = false;
		Vector3 rotPoint = new Vector3 ();
		float rotAngle = 0.0f;
		int direction = 0;
		if (toRight) {
			direction = 1;
			// Coordinates and name are updated first so the pivot choice below uses the new
			// column's parity.
			coords.x++;
		} else {
			direction = -1;
			coords.x--;
		}
		gameObject.name = "tile_" + coords.x + "_" + coords.y;
		// An even new column pivots 40 units sideways at the same height; an odd one pivots 20
		// sideways and about 34.64 (sqrt(3)/2*40) lower, with z set to 0.
		if (coords.x % 2 == 0) {
			rotPoint = new Vector3 (transform.position.x +  40 * direction, 
			                        transform.position.y, 
			                        transform.position.z);
		} else {
			rotPoint = new Vector3 (transform.position.x +   20 * direction, 
			                        transform.position.y - Mathf.Sqrt(3)/2*40, 0.0f);
		}

		// Rolls about 120 degrees while the letter child counter-rotates; the resets below remove
		// any overshoot and snap to the grid.
		while(Mathf.Abs(rotAngle) < 120.0f){
			rotAngle += speed * Time.deltaTime;
			transform.RotateAround(rotPoint, Vector3.forward, -direction * speed * Time.deltaTime);
			transform.GetChild(0).transform.Rotate(0, 0, direction * speed * Time.deltaTime);
			yield return null;
		}
		transform.rotation = Quaternion.identity;
		transform.GetChild (0).transform.rotation = Quaternion.identity;
		transform.position = board.ShiftCoordinates (coords.x, coords.y);
		gameObject.GetComponent<SphereCollider> ().enabled = true;


		NotificationManager.instance.PostNotification (this, "TileShifted");
	}

	/// <summary>
	/// Runs until stopped; RemoveTileFromWord stops it by name, which in Unity only affects a
	/// coroutine started with StartCoroutine("BlinkTile").
	/// </summary>
	public IEnumerator BlinkTile(){
		float colValue = 0.1f;
		Color oldCol = colSelected.ToColor ();
		HSBColor oldColor = new HSBColor (oldCol);
		while (true) {
			// Saturation swings between 0.25 and 0.75 with a period of π/1.75, about 1.8 s, on
			// colSelected's hue and brightness.
			colValue = Mathf.Abs (Mathf.Sin (1.75f * Time.time) * 0.5f) + 0.25f;
			renderer.material.color = new HSBColor (oldColor.h, colValue, oldColor.b).ToColor ();
			yield return null;
		}
	}

	// ################## MOUSE CONTROLS ##################


	public virtual void OnMouseDown(){
		// In drag mode a press starts the word with this tile. In tap mode a tap on a neighbor of
		// the last tile appends it, a tap elsewhere clears the word and highlights, a tap on the
		// last tile submits, and a tap on an earlier tile trims the tail. Words stop at 11 tiles.
		board.constructingWord = true;
		if (GameManager.instance.tapMode) {
			if (!board.word.Contains (this)) {
				if (board.constructingWord) {
					if(board.word.Count < 11){
						if(neighbors.Contains(board.word[board.word.Count-1])){
							AddTileToWord();
						}else{
							board.tip_hint.text = string.Empty;
							board.constructingWord = false;
							GameManager.instance.tapMode = false;
							// ToArray copies are needed because RemoveTileFromWord and Remove
							// change these lists during the loop.
							foreach(Tile t in board.word.ToArray()){
								t.RemoveTileFromWord();
							}
							foreach(Tile t in board.neighbTilesExtraRemove.ToArray()){
								t.RemoveExtraTile();
								board.neighbTilesExtraRemove.Remove(t);
							}
						}
					}
				}
			} else if(this == board.word[board.word.Count-1]){ //this  is the last tile > send!
				NotificationManager.instance.PostNotification(this, "WordEnded");
				GameManager.instance.tapMode = false;
			} else if(board.word.Contains(this)){	// any other tile of the word > erase all letters after
				// FindAll builds a separate list of the tiles after this one; with word A,B,C,D,
				// tapping B removes C and D.
				foreach(Tile t in board.word.FindAll(item => board.word.IndexOf(item) > board.word.IndexOf(this))){
					t.RemoveTileFromWord();
				}
			}
		} else {
			AddTileToWord();
		}
	}

	public virtual void OnMouseOver(){
		// Acts only while the button is held in drag mode; dragging back onto a tile already in
		// the word trims every tile after it.
		if (Input.GetKey (KeyCode.Mouse0) && board.constructingWord && !GameManager.instance.tapMode) {
			if (!board.word.Contains (this)) {
				if (neighbors.Contains (board.word [board.word.Count - 1])) {
					if(board.constructingWord){
						if(board.word.Count < 11){
							AddTileToWord();
						}
					}
				}
			}else{
				foreach(Tile t in board.word.FindAll(item => board.word.IndexOf(item) > board.word.IndexOf(this))){
					t.RemoveTileFromWord();
				}
			}
		}
	}

	public virtual void OnMouseUp(){
		// A one-tile word at release means press and release happened on one tile, which switches
		// to tap mode; the next if is not an else, so it runs in the same call.
		if (board.word.Count == 1) {		// first tap/mousedown event
			GameManager.instance.tapMode = true;
		} if (GameManager.instance.tapMode) {
			if (!board.word.Contains (this)) {
				if (board.word.Count > 0) {
					if (neighbors.Contains (board.word [board.word.Count - 1])) {
						if (board.word.Count < 11 && board.constructingWord) {
							AddTileToWord ();
						}
					}
				} else {
					// An empty word in tap mode resets both flags.
					board.constructingWord = false;
					GameManager.instance.tapMode = false;
				}
			}
		} else if (board.constructingWord){
			// In drag mode, release submits the word.
			NotificationManager.instance.PostNotification(this, "WordEnded");
		}
	}
	
	// ################## TILE MOVEMENT ##################

	public void RemoveTileFromWord(){
		// The color is reset only while the tile is still on the board; removal from the word and
		// the notification happen either way, which KickTile relies on.
		if (board.tiles.Contains (this)) { // if it is in the game yet....
			selected = false;
			StopCoroutine ("BlinkTile");
			if (!rareLetter ) {
				renderer.material.color = colDeselect.ToColor ();
			} else 
				renderer.material.color = colRareLett.ToColor ();
		} 
		board.word.Remove (this);

		NotificationManager.instance.PostNotification (this, "TileRemovedFromWord");
	}

	public void RemoveExtraTile(){ // will be erased only if not selected
		// Clears a neighbor highlight unless the tile belongs to the current word.
		if (!board.word.Contains (this))
						SetRareColor ();
	}

	void AddTileToWord(){
		// Restores the base or rare color, not colSelected, before appending.
		selected = true;
		SetRareColor ();
		board.word.Add (this);

		NotificationManager.instance.PostNotification (this, "TileAddedToWord");
	}

	public void AddExtraTile(){
		// colNeighSel has saturation 0.4 on the shared hue.
		renderer.material.color = colNeighSel.ToColor ();
	}

	public void SetNeighbors(){
		List<Tile> tiles = board.tiles;
		// Rebuilt from scratch. A missing coordinate makes Find return null and Contains(null)
		// false, so edge tiles get fewer neighbors. Tile (3,2) checks (4,2), (4,1), (2,1), (2,2),
		// (3,3) and (3,1).
		neighbors.Clear ();
		if (coords.x % 2 != 0) {
			tile = tiles.Find (x => x.coords == new Vector2 (coords.x + 1, coords.y));
			if (tiles.Contains (tile)) {
				neighbors.Add (tile);
			}
			tile = tiles.Find (x => x.coords == new Vector2 (coords.x + 1, coords.y-1));
			if (tiles.Contains (tile)) {
				neighbors.Add (tile);
			}
			tile = tiles.Find (x => x.coords == new Vector2 (coords.x - 1, coords.y-1));
			if (tiles.Contains (tile)) {
				neighbors.Add (tile);
			}
			tile = tiles.Find (x => x.coords == new Vector2 (coords.x - 1, coords.y));
			if (tiles.Contains (tile)) {
				neighbors.Add (tile);
			}
		} else {
			tile = board.tiles.Find (x => x.coords == new Vector2 (coords.x + 1, coords.y+1));
			if (tiles.Contains (tile)) {
				neighbors.Add (tile);
			}
			tile = tiles.Find (x => x.coords == new Vector2 (coords.x + 1, coords.y));
			if (tiles.Contains (tile)) {
				neighbors.Add (tile);
			}
			tile = tiles.Find (x => x.coords == new Vector2 (coords.x - 1, coords.y));
			if (tiles.Contains (tile)) {
				neighbors.Add (tile);
			}
			tile = tiles.Find (x => x.coords == new Vector2 (coords.x - 1, coords.y+1));
			if (tiles.Contains (tile)) {
				neighbors.Add (tile);
			}
		}
		tile = tiles.Find (x => x.coords == new Vector2 (coords.x, coords.y+1));
		if (tiles.Contains (tile)) {
			neighbors.Add (tile);
		}
		tile = tiles.Find (x => x.coords == new Vector2 (coords.x, coords.y-1));
		if (tiles.Contains (tile)) {
			neighbors.Add (tile);
		}
	}


	public IEnumerator JustSwapped(Tile tile){
		// Records this tile's letter, sets its scale to 90, then pulses the given tile's scale.
		letter = this.GetComponentInChildren<TextMesh> ().text;
		Vector3 startScale = new Vector3 (90, 90, 1);
		float timing = 100 * Time.deltaTime;
		gameObject.transform.localScale = startScale;
		tile.transform.localScale -= new Vector3 (1, 1, 0);

		// The shrink step grows by 1/0.91 each frame until the scale is below 60 (90/1.5); the
		// growth step then shrinks by 1/1.05 until the scale passes 90.
		while (tile.transform.localScale.x >= startScale.x/1.5f) {
			timing /= 0.91f;
			tile.transform.localScale -= new Vector3 (timing,timing,0);
			yield return null;
		}
		while (tile.transform.localScale.x <= startScale.x) {
			timing /= 1.05f;
			tile.transform.localScale += new Vector3 (timing,timing,0);
			yield return null;
		}
		tile.transform.localScale = startScale;
	}

	// ################## COLORS ##################

	public void SetRareColor(){
		// Ignores the selected state and picks only between the rare and normal colors.
		if (rareLetter) {
			renderer.material.color = colRareLett.ToColor ();
		} else {
			renderer.material.color = colDeselect.ToColor ();
		}
	}

	public virtual void SetColor(){
		// Random.Range(a,b)*60/360 maps sixths of the color wheel to a 0..1 hue: type 0 gives
		// 0.083–0.167, type 1 gives 0.167–0.25 and type 2 gives 0.7–0.783; any other type leaves
		// both fields unchanged.
		switch (GameManager.instance.gameType) {
		case 0:		
			colAvg = 0.1f;
			colDeselect = new HSBColor (Random.Range (0.5f, 1.0f) * 60/360, 0.25f, 0.85f, 1f);
			break;
		case 1:
			colAvg = 0.26f;
			colDeselect = new HSBColor(Random.Range(1,1.5f) * 60/360, 0.3f, 0.8f, 1f);
			break;
		case 2:
			colAvg = 0.7f;
			colDeselect = new HSBColor(Random.Range(4.2f, 4.7f) * 60/360, 0.25f, 0.8f, 1f); 
			break;
		default:
			break;
		}
	
	}

	public void HiddenLetter(bool hidden){
		// Only hides the letter's renderer; its text stays set.
		transform.GetChild (0).GetComponent<MeshRenderer> ().enabled = !hidden;
	}
}
