/*
 * Runs a word game on a grid of letter tiles in offset hexagonal columns. The grid is either built
 * fresh or restored from a PlayerPrefs save, and the game then moves forward through notifications
 * sent by the tiles. When a finished word is found in the dictionary, its tiles (and, for rare
 * letters, their neighbours) are kicked and scored. After that a cascade runs: tiles fall into
 * gaps one row at a time, emptied columns are shifted aside, and the board is refilled according
 * to the game type (new bottom row, top-up from above, or nothing). The shared lists tiles, word,
 * tilesNeededToFall and tilesNeededToShift track progress, and the occluder collider is switched
 * on while the cascade runs and off when the board has settled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Board : MonoBehaviour {
	public int boardWidth;
	public int boardHeight;
	public int score;
	private Star star;
	private Plus plus;
	/// <summary>
	/// Tiles that have landed on the board; CreateBoard and LoadBoardFromSave tiles join it in
	/// TileFell, while TopUp and MoveOneRowUp add theirs immediately.
	/// </summary>
	public List<Tile> tiles;
	public List<Tile> word;
	/// <summary>
	/// Neighbours of a valid word that contains a rare letter; they are kicked and scored together
	/// with the word.
	/// </summary>
	public List<Tile> neighbTilesExtraRemove = new List<Tile>();
	/// <summary>
	/// Filled by FoundTilesNeededToFall; TileFell removes one entry per landing, and when the list
	/// is empty the next cascade step starts.
	/// </summary>
	public List<Tile> tilesNeededToFall = new List<Tile>();
	public List<Tile> tilesNeededToShift = new List<Tile>();
	/// <summary>
	/// Number of tiles spawned by the last TopUp; TileFell counts it down while toppingUp is set.
	/// </summary>
	public int tilesNeeedToTopUp;
	public int visuallyKickedTilesCount = 1;
	/// <summary>
	/// Scored words mapped to their points, so a word is scored only once; saved and restored along
	/// with the board.
	/// </summary>
	public Dictionary<string, int> wordUsed = new Dictionary<string, int>();
	// The x of each emptied column, waiting for the sideways shift.
	public List<float> rowsRemoved = new List<float>();
	/// <summary>
	/// Column index mapped to the number of tiles kicked from it, for TopUp.
	/// </summary>
	public Dictionary<int, int> tilesToTopUp = new Dictionary<int, int>();

	/// <summary>
	/// One flag per column (nine, matching boardWidth), so that each column's overflow warning is
	/// created only once.
	/// </summary>
	private bool[] colWarning = new bool[9];
	private GameObject tileObj;
	private GameObject wordLine;
	/// <summary>
	/// Enabled while the board is animating or resolving a word, and disabled once new words can be
	/// written.
	/// </summary>
	public BoxCollider occluder;
	public TextMesh wordOnScreen;
	public TextMesh tip_hint;
	private TextMesh wordOnScreenPoints;
	private TextMesh scoreOnScreen;

	public float tipAroseSecsAgo = 0.5f;
	/// <summary>
	/// Format: "letter,x,y;" for each tile, then "score=stars=pluses=timeLeft". The value "_" means
	/// no save.
	/// </summary>
	public string savedBoard;
	/// <summary>
	/// Format: "word-points;" for each used word; "_" means no save.
	/// </summary>
	public string savedBoardWordsUsed;
	public bool constructingWord;
	public bool addingOneRow;
	public bool toppingUp;

	/// <summary>
	/// Number of TileUnFell notifications still awaited after MoveOneRowUp.
	/// </summary>
	private int addingNewRowTiles;
	/// <summary>
	/// Number of tiles restored by LoadBoardFromSave, so TileFell can tell when all of them have
	/// landed.
	/// </summary>
	private int tilesLoaded;
	
	void Start () {
		// Saves are keyed by game type and language, so each combination keeps its own board.
		savedBoard = PlayerPrefs.GetString("savedBoard"+GameManager.instance.gameType+""+GameManager.instance.gameLanguage, "_");
		savedBoardWordsUsed = PlayerPrefs.GetString("savedBoardWordsUsed"+GameManager.instance.gameType+""+GameManager.instance.gameLanguage, "_");
		
		wordOnScreen = GameObject.Find("wordOnScreen").GetComponent<TextMesh>();
		wordOnScreenPoints = GameObject.Find("wordOnScreenPoints").GetComponent<TextMesh>();
		scoreOnScreen = GameObject.Find("score").GetComponent<TextMesh>();
		star = GameObject.Find("star_").GetComponent<Star>();
		plus = GameObject.Find("plus_").GetComponent<Plus>();
		tip_hint = GameObject.Find("tip_hint_").GetComponent<TextMesh>();
		wordLine = Resources.Load("Prefabs/connection_line_", typeof(GameObject)) as GameObject;

		wordOnScreen.text = "";
		wordOnScreenPoints.text = "";

		occluder = GameObject.Find("background_frame").GetComponent<BoxCollider>();
		if (PlayerPrefs.GetString("savedBoard"+GameManager.instance.gameType+""+GameManager.instance.gameLanguage, "_") == "_") {
			occluder.enabled = true;
		}

		NotificationManager.instance.AddListener(this, "TileFell");
		NotificationManager.instance.AddListener(this, "TileUnFell");
		NotificationManager.instance.AddListener(this, "WordEnded");
		NotificationManager.instance.AddListener(this, "TileKicked");
		NotificationManager.instance.AddListener(this, "TileShifted");
		NotificationManager.instance.AddListener(this, "TileAddedToWord");
		NotificationManager.instance.AddListener(this, "TileRemovedFromWord");

		// Classic mode starts at 9x5 and grows upward as rows are added; the other modes use 9x12.
		if (GameManager.instance.gameType == 1) {
			boardWidth = 9;
			boardHeight = 5;
			for (int col = 0; col < colWarning.Length; col++) {
				colWarning[col] = false;
			}
		} else {
			boardWidth = 9;
			boardHeight = 12;
		}

		// A restore needs both strings, because LoadBoardFromSave parses both.
		if (savedBoard == "_" || savedBoardWordsUsed == "_") { //if there is no saved game
			CreateBoard(boardWidth, boardHeight);
		} else {
			LoadBoardFromSave();
		}

		addingOneRow = false;
	}

	//calculating the x and y for every tile
	public Vector2 ShiftCoordinates(float x, float y) {
		// Flat-topped hexes with edge 90: columns are 67.5 apart, rows about 77.94 apart, odd
		// columns sit half a row lower, and the whole grid is offset by (-270,-420). Example:
		// (1,2) gives x = 67.5-270 = -202.5 and y = 155.88-38.97-420 ≈ -303.09.
		float tileEdge = 90f;
		float tileHeight = Mathf.Sqrt(3f)/2f*tileEdge;
		y = y*tileHeight;
		float shiftDown = x%2 == 0 ? 0 : tileHeight/2f;
		
		return new Vector3(x*(tileEdge*0.75f), y-shiftDown, 0)-new Vector3(270,420,0);
	}

	/// <summary>
	/// Each tile is spawned 19 rows above its cell and falls into place; it joins tiles only when
	/// TileFell reports its landing.
	/// </summary>
	void CreateBoard(int wid, int hei) {
		tileObj = Resources.Load("Prefabs/tile_", typeof(GameObject)) as GameObject;

		for (int x = 0; x < wid; x++) {
			for (int y = 0; y < hei; y++) {
				GameObject newTile = Instantiate(tileObj, ShiftCoordinates(x, y+19), Quaternion.identity) as GameObject;
				newTile.name = "tile_"+x+"_"+y;
				newTile.transform.parent = transform;
				newTile.transform.GetChild(0).GetComponent<TextMesh>().text = Dict.instance.LetterByOccurrence();
				newTile.GetComponent<Tile>().letter = newTile.transform.GetChild(0).GetComponent<TextMesh>().text;
				newTile.GetComponent<Tile>().coords = new Vector2(x, y);
				StartCoroutine(newTile.GetComponent<Tile>().FallTile(ShiftCoordinates(x,y+0).y, 10)); //fall of new tiles at first set
			}
		}
	}

	///////////notifications//////////////

	void TileFell(Component Sender) {
		// A tile not yet in tiles is landing for the first time (initial build or restore);
		// otherwise it is finishing a Downfall or TopUp fall.
		if (!tiles.Contains(Sender.GetComponent<Tile>())) {
			if (Sender.tag == "tile") {
				tiles.Add(Sender.GetComponent<Tile>());
				// Neighbours are computed once, after the whole board or the whole restored set
				// has landed.
				if (tiles.Count == boardWidth*boardHeight || tiles.Count == tilesLoaded) {
					foreach (Tile tile in tiles) {
						tile.SetNeighbors();
					}
				}

				// CreateBoard spawns this corner tile last, so its landing unlocks input.
				if (Sender.GetComponent<Tile>().coords.x == boardWidth-1 && 
				    Sender.GetComponent<Tile>().coords.y == boardHeight-1) {  // if last tile fell on start
					Debug.Log("last tile fallen on start");
					occluder.enabled = false; //disable occluder to write another words immediatly
				}
			}
			// Plays a sound at fixed fractions of the board. For 9x5 = 45 the counts are 45, 30,
			// 22, 18, 15, 9, 6 and 4; the /2, /3, /5, /7 and /10 terms use integer division before
			// rounding.
			if (tiles.Count == 1 
				|| tiles.Count == boardWidth*boardHeight 
				|| tiles.Count == Mathf.RoundToInt(boardWidth*boardHeight/1.5f) 
				|| tiles.Count == Mathf.RoundToInt(boardWidth*boardHeight/2)
				|| tiles.Count == Mathf.RoundToInt(boardWidth*boardHeight/2.5f) 
				|| tiles.Count == Mathf.RoundToInt(boardWidth*boardHeight/3)
				|| tiles.Count == Mathf.RoundToInt(boardWidth*boardHeight/5) 
				|| tiles.Count == Mathf.RoundToInt(boardWidth*boardHeight/7)
				|| tiles.Count == Mathf.RoundToInt(boardWidth*boardHeight/10)
				|| GameManager.instance.gamePaused) {  // play sound on strikes
				GameManager.instance.sounds[4].pitch = 1f;
				GameManager.instance.sounds[4].Play();
			}
			
			// A freshly built board (not a restore) grants one star and one bomb once, by clearing
			// the starting flag.
			if (tiles.Count == boardWidth*boardHeight && savedBoard == "_" && GameManager.instance.starting) { //if board just fully formed (not saved)
				star.AddStar();
				plus.AddBomb();
				GameManager.instance.starting = false;
			}
			
		} else {
			tilesNeededToFall.Remove(Sender.GetComponent<Tile>());
			// Downfall lowers tiles only one row per pass, so once every pending fall has landed,
			// the board is scanned again for gaps. Only when none remain does it move on to
			// shifting emptied columns and then to the mode-specific refill.
			if (tilesNeededToFall.Count == 0) { // after first fall until last tile falls
				if(FoundTilesNeededToFall()) {
					Downfall();
				} else if (rowsRemoved.Count > 0) {
					ShiftAside();
				} else {
					switch (GameManager.instance.gameType) {
						case 1: // classic mode - (add new row)
							if (!addingOneRow && tilesToTopUp.Count > 0) {
								MoveOneRowUp();
								Debug.Log("rowUp!");
							}
							break;
						case 2: //quest mode (top up from up)
							// TopUp tiles are already in tiles, so each of their landings arrives
							// here; the first landing that finds toppingUp clear starts TopUp, and
							// later ones count down tilesNeeedToTopUp.
							if (!toppingUp && !GameManager.instance.gameOver) {
								TopUp();
							} else {
								tilesNeeedToTopUp--;
								if (tilesNeeedToTopUp <= 0) {
									foreach (Tile tile in tiles) {
										tile.SetNeighbors();
									}
					
									toppingUp = false;
									occluder.enabled = false;
					
					
									// The quest board is saved only while more than 10 seconds of
									// level time remain.
									if (GameManager.instance.levelTimeleft > 10f) SaveBoardState(2, GameManager.instance.gameLanguage);
								}
							}
							break;
						default: //troubles mode (stop when board is empty)
							occluder.enabled = false;
							SaveBoardState(0, GameManager.instance.gameLanguage);
							break;
					}  
				}
			}

			// Plays the landing sound once per column, when no other pending tile shares this
			// column, or for every landing while a row is being added.
			if (!tilesNeededToFall.Exists(item => item.coords.x == Sender.GetComponent<Tile>().coords.x) 
				|| addingOneRow) {
				GameManager.instance.sounds[4].pitch = 1f;
				GameManager.instance.sounds[4].Play();
			}

		}

		// to avoid blinking issue
		if (Sender.GetComponent<Tile>().selected) {
			Sender.renderer.material.color = Sender.GetComponent<Tile>().colSelected.ToColor();
		}
	}

	/// <summary>
	/// Sent when a tile finishes an UnFallTile rise started by MoveOneRowUp; when the counter
	/// reaches zero, row adding ends, input unlocks and the board is saved to slot 1.
	/// </summary>
	void TileUnFell(Component Sender) {

		addingNewRowTiles--;
		if (addingNewRowTiles == 0) {
			addingOneRow = false;
			occluder.enabled = false;
			SaveBoardState(1, GameManager.instance.gameLanguage);
			
		}

		// playing sound for adding new row
		GameManager.instance.sounds[0].pitch = 0.65f;
		GameManager.instance.sounds[0].Play();
		

		// setting warning on top if some column is filled
		if (Sender.GetComponent<Tile>().coords.y >= 9) {
			if (!colWarning[(int)Sender.GetComponent<Tile>().coords.x]) {
				colWarning[(int)Sender.GetComponent<Tile>().coords.x] = true;
				SetColumnWarning((int)Sender.GetComponent<Tile>().coords.x);			
			}
			if (Sender.GetComponent<Tile>().coords.y > 11) {
				StartCoroutine(GameManager.instance.ShowGameOverScreen());
			}
			
			
		}
	}

	void TileKicked(Component Sender) {
		// Counts kicked tiles per column, so TopUp can refill each column by the same amount.
		if (!tilesToTopUp.ContainsKey((int)Sender.GetComponent<Tile>().coords.x)) {
			tilesToTopUp.Add((int)Sender.GetComponent<Tile>().coords.x, 1);
		} else {
			tilesToTopUp[(int)Sender.GetComponent<Tile>().coords.x]++;
		}


		// If tiles holds no other tile in this column, the column is empty and is queued for the
		// sideways shift.
		if (!tiles.Exists(item => item.coords.x == Sender.GetComponent<Tile>().coords.x)) {
			rowsRemoved.Add(Sender.GetComponent<Tile>().coords.x);
			Debug.Log("columns removed = " + rowsRemoved.Count);
		}


		// The cascade starts only once word and neighbTilesExtraRemove are both empty, so it runs
		// once for the whole kicked selection rather than once per tile.
		if (word.Count == 0 // to ensure, that the method will not be called twice 
            && neighbTilesExtraRemove.Count == 0) {
			if(FoundTilesNeededToFall()) {
				Downfall();
			} else if (rowsRemoved.Count > 0) {
				ShiftAside();
			} else {
				switch (GameManager.instance.gameType) {
					case 1: // classic mode - (add new row)
						if (!GameManager.instance.gameOver) {
							MoveOneRowUp();
						} 
						break;
					case 2: // adventures mode (top up from up)
						TopUp();
						break;
					default: //troubles mode (stop when board is empty)
						occluder.enabled = false;
						SaveBoardState(0, GameManager.instance.gameLanguage);
						break;
				}
			}	
		}
	}

	void TileAddedToWord(Component Sender) {

		// playing sound for adding tile, sound must differ from play sound. thats why 0.75
		GameManager.instance.sounds[4].pitch = 0.75f;
		GameManager.instance.sounds[4].Play();
		
		// Appends the tile's letter, then re-checks the dictionary; if the new string is not a
		// word, any extra neighbours marked earlier are released.
		wordOnScreen.text += Sender.transform.GetChild(0).GetComponent<TextMesh>().text;

		if (!WordExists()) {
			foreach (Tile tile in neighbTilesExtraRemove.ToArray()) {
				tile.RemoveExtraTile();
				neighbTilesExtraRemove.Remove(tile);
			}
		}
		if (word.Count > 1) 
			DrawLine();
	}

	void TileRemovedFromWord(Component Sender) {
		// Drops the last letter; while the player is still building a word the highlight and
		// points preview are re-evaluated, otherwise only the preview is cleared.
		if (wordOnScreen.text.Length > 0)
			wordOnScreen.text = wordOnScreen.text.Remove(wordOnScreen.text.Length-1);
		if (constructingWord) WordExists();
		else wordOnScreenPoints.text = "";
		
		DrawLine();
	}

	/// <summary>
	/// Checks the current string against the dictionary and updates the highlight, the extra
	/// neighbours and the points preview; WordEnded and the add and remove handlers all call it.
	/// Extras are released first, so only the current string decides them.
	/// </summary>
	public bool WordExists() {
		foreach (Tile tile in neighbTilesExtraRemove.ToArray()) {
			tile.RemoveExtraTile();
			neighbTilesExtraRemove.Remove(tile);
		}

		// Each dictionary entry must sit between newlines, so a prefix or a fragment of a longer
		// word does not match; an entry on the very first or last line matches only if the text
		// has a newline before or after it.
		if ((Dict.instance.gameDict.text.Contains("\n"+wordOnScreen.text+"\n"))) {
			
			foreach (Tile tile in word) {
				tile.StartCoroutine("BlinkTile");
			}

			// check last letter(if it rare) and if in word there is rare letter add neighbors
			if (word.Contains(word.FindLast(item => item.rareLetter == true))) {
				foreach (Tile tile in word) {
					foreach (Tile neighTile in tile.neighbors) {
						if (!word.Contains(neighTile) && !neighbTilesExtraRemove.Contains(neighTile)) {
							neighbTilesExtraRemove.Add(neighTile);
							neighTile.AddExtraTile();
						}
					}
				}
			}

			// send full indication box to tip_hint
			if (!wordUsed.ContainsKey(wordOnScreen.text)) {
				int pointsForWord = ScoresForWord(word.FindAll(item => item.rareLetter == true).Count,
				                                  word.FindAll(item => item.semirareLetter == true).Count);
				wordOnScreenPoints.text = "+" + pointsForWord;
				if (constructingWord) {
					GameManager.instance.sounds[2].pitch = 0.75f + word.Count/10f;
					GameManager.instance.sounds[2].Play();
				}

				if (GameManager.instance.tapMode) {
					tip_hint.name = "tip_hint_tapmode";
					tip_hint.text = tip_hint.gameObject.GetComponent<TipHint>().SetLabel();
				}
			}
			return true;
		}     

		
		// Not a word: stop blinking and restore the selected colours, using a separate colour for
		// rare tiles.
		foreach (Tile tile in word) {
			tile.StopCoroutine("BlinkTile");
			if (!tile.rareLetter) {
				tile.renderer.material.color = tile.colSelected.ToColor();
			} else {
				tile.renderer.material.color = tile.colRareSele.ToColor();
			}
		
		}
		if (GameManager.instance.tapMode) {
			tip_hint.text = "";
		}
		wordOnScreenPoints.text = "";

		return false;
	}

	void WordEnded(Component Sender) {
		// The occluder blocks new input while the word is resolved; each branch or the later
		// cascade unlocks it again.
		constructingWord = false;
		occluder.enabled = true;

		// WordExists runs again here, so neighbTilesExtraRemove matches the final string before
		// the tiles are kicked and scored.
		if (WordExists() && !wordUsed.ContainsKey(wordOnScreen.text)) {
			if (word.Count > 5) // add star for 6+ words
				star.AddStar();

			visuallyKickedTilesCount += word.Count;

			visuallyKickedTilesCount += neighbTilesExtraRemove.Count;

			foreach (Tile tile in word.ToArray()) {
				tile.StopAllCoroutines();
				StartCoroutine(tile.KickTile());
            }

			foreach (Tile tile in neighbTilesExtraRemove.ToArray()) {
				StartCoroutine(tile.KickTile());
            }


			// add score and word to dict
			int scoreForWord = ScoresForWord(word.FindAll(item => item.rareLetter == true).Count,
										     word.FindAll(item => item.semirareLetter == true).Count);

			// AddScore reads score before its first yield, so it must start before score is
			// increased; the display then counts up from the old total.
			StartCoroutine(AddScore(scoreForWord));

			score += scoreForWord;
			wordUsed.Add(wordOnScreen.text, scoreForWord);


			// create successful indication box on screen
			GameObject tip = Instantiate((Resources.Load("Prefabs/tip_positive",	typeof(GameObject)) as GameObject), 
			                           	  word[word.Count-1].transform.position - new Vector3(0f, 0f, 100f), Quaternion.identity) as GameObject;
			tip.GetComponent<TextMesh>().text = wordOnScreen.text + " +" + scoreForWord;

			wordOnScreen.text = "";
			wordOnScreenPoints.text = "";

		} else {  //does not exist OR already used
			// Invalid or repeated word: release the extras, unlock input, and deselect every tile.
			foreach (Tile tile in neighbTilesExtraRemove.ToArray()) {
				tile.RemoveExtraTile();
				neighbTilesExtraRemove.Remove(tile);
			}

			occluder.enabled = false;

			// create negative indication box whe the word already used
			if (wordUsed.ContainsKey (wordOnScreen.text)) {
				// The tip goes on the middle tile; with integer division, 5 tiles give index 2.
				GameObject tip = Instantiate((Resources.Load("Prefabs/tip_negative",	typeof(GameObject)) as GameObject), 
				                           	  word[(int)Mathf.Round(word.Count/2)].transform.position - new Vector3(0f, 0f, 100f), Quaternion.identity) as GameObject;
				tip.name = "tip_alreadyused";
				tip.GetComponent<TextMesh>().text = tip.GetComponent<Tip>().SetLabel();
			}

			foreach (Tile tile in word.ToArray()) {
				tile.RemoveTileFromWord();
			}

		}
		tip_hint.text = "";
	}

	// finding columns removed to start shift
	bool FoundTilesNeededToShift() {
		// Takes the highest emptied column. Tiles to its right are queued to move, and the stored
		// entry is replaced by (smallest queued x - 1). Example: emptied column 5 with tiles in
		// 6..8 stores 5. The method returns true only when no queued column needs a shift.
		rowsRemoved.Sort();
		float columnRemoved = rowsRemoved[rowsRemoved.Count-1];
		float columnToShift = 0.0f;
		List<Tile> tilesToShift = tiles.FindAll(item => item.coords.x >= columnRemoved);
		List<Tile> outPutTiles = tiles.FindAll(item => item.coords.x < columnRemoved);


		Debug.Log("income column removed: " + columnRemoved);
		// A column with no tiles on one side of it needs no shift, so it is dropped and the next
		// lower column is tried.
		while (outPutTiles.Count == 0 || tilesToShift.Count == 0) {
			rowsRemoved.Remove(columnRemoved);
			Debug.Log("columns removed = " + rowsRemoved.Count);
			if (rowsRemoved.Count > 0) {
				columnRemoved = rowsRemoved[rowsRemoved.Count-1];
				tilesToShift = tiles.FindAll(item => item.coords.x >= columnRemoved);
				outPutTiles = tiles.FindAll(item => item.coords.x < columnRemoved);
			} else { // if the outermost column removed
				Debug.Log("outermost column removed");
				
				// When the board is completely empty in mode 0, the game-over screen is shown.
				if (tiles.Count == 0 && GameManager.instance.gameType == 0 && !GameManager.instance.gameOver) {
					occluder.enabled = false;
					StartCoroutine(GameManager.instance.ShowGameOverScreen());
				}

				if (GameManager.instance.gameType == 1 
					&& tilesNeededToShift.Count == 0
				    && !GameManager.instance.gameOver) {
					MoveOneRowUp();
				}
				return true;
			}
		};


		columnToShift = 20;
		foreach (Tile tile in tilesToShift) {
			if (!tilesNeededToShift.Contains(tile)) {
				tilesNeededToShift.Add(tile);
			}
			if (columnToShift >= tile.coords.x){
				columnToShift = tile.coords.x-1;
			}
		}
		rowsRemoved[rowsRemoved.Count-1] = columnToShift;
		Debug.Log("column to shift: " + columnToShift);
		return false;
	}

	void ShiftAside() {
		// The flag from FoundTilesNeededToShift is passed to each tile, along with a random value
		// between 250 and 500.
		bool gameOver = FoundTilesNeededToShift();

		if (tilesNeededToShift.Count > 0) {
			foreach (Tile tileNToShift in tilesNeededToShift.ToArray()) {
				StartCoroutine(tileNToShift.ShiftTileAside(gameOver, 500*Random.Range(0.5f,1f)));
			}
			Debug.Log("start shifting column: " + rowsRemoved[rowsRemoved.Count-1]);
		} else {
			// Nothing to shift: the board has settled, so input unlocks and mode 0 saves.
			occluder.enabled = false;
			if (GameManager.instance.gameType == 0 && !GameManager.instance.gameOver) SaveBoardState(0, GameManager.instance.gameLanguage);
		}
	}

	void TileShifted(Component Sender) {
		tilesNeededToShift.Remove(Sender.GetComponent<Tile>());
		// When the last queued tile of a column reports, that column's entry is popped and the
		// next emptied column is processed. Once no columns remain, neighbours are rebuilt and the
		// mode-specific refill runs.
		if (tilesNeededToShift.Count == 0) {
			rowsRemoved.Remove(rowsRemoved[rowsRemoved.Count-1]);
			Debug.Log("last tile of a column shifted; columns left to shift: " + rowsRemoved.Count);

			// playing sound
			GameManager.instance.sounds[0].pitch = 1.75f;
			GameManager.instance.sounds[0].Play();

			if (rowsRemoved.Count > 0) {
				ShiftAside();
			} else {
				Debug.Log("last tile shifted!");

				foreach (Tile tile in tiles) {
					tile.SetNeighbors();
				}
				occluder.enabled = false;
				
				if (GameManager.instance.gameType == 1) {
					Debug.Log("row up!");
					MoveOneRowUp();
				}
				
				if (GameManager.instance.gameType == 2 && !GameManager.instance.gameOver) TopUp();
				if (GameManager.instance.gameType == 0) SaveBoardState(0, GameManager.instance.gameLanguage);
			}
		}
	}

	// check all columns and find all tiles with y > is 0 and neighbor x== x and y == y-1. if no such tile - add to list
	bool FoundTilesNeededToFall() {
		// Depends on current neighbour lists. Every tile above row 0 with no neighbour directly
		// below it queues itself and all tiles above it in its column. A column with gaps at two
		// heights queues its upper tiles once per gap, and Downfall lowers a tile one row per
		// queued entry.
		foreach (Tile tile in  tiles.FindAll(item => item.coords.y > 0).ToArray()) {
			if (!tile.neighbors.Exists(item => item.coords.y == tile.coords.y-1 && item.coords.x == tile.coords.x)) {
				foreach (Tile tileNFall in tiles.FindAll(item => item.coords.y >=  tile.GetComponent<Tile>().coords.y && item.coords.x == tile.coords.x).ToArray()) {
					tilesNeededToFall.Add(tileNFall);
				}
			}
		}
		if (tilesNeededToFall.Count > 0) {
			return true;
		}
		return false;
	}


	/// <summary>
	/// Score = length² × (rare tiles + 1) + 5 per semi-rare tile + 2 per extra neighbour + 3 per
	/// semi-rare extra + 7 per rare extra. Words longer than 4 are then multiplied by |length - 5|
	/// + 1. Example: 6 plain letters give 36 × 2 = 72, and 7 give 49 × 3 = 147.
	/// </summary>
	int ScoresForWord(int rareLetCount, int semiRareLetCount) {
		int scoreForWord = 0;
		scoreForWord = (int)(Mathf.Pow(word.Count, 2) * (rareLetCount+1) + semiRareLetCount*5 +
		              (neighbTilesExtraRemove.Count*2) +  
		              (neighbTilesExtraRemove.FindAll(item => item.semirareLetter == true).Count*3) + 
		              (neighbTilesExtraRemove.FindAll(item => item.rareLetter == true).Count*7));
		if (word.Count > 4)
			scoreForWord *= Mathf.Abs(word.Count-5)+1;

		return scoreForWord;
	}


	void Downfall() {
		foreach (Tile tileNFall in tilesNeededToFall.ToArray()) {
			if (!GameManager.instance.gameOver) {

				// Lowers the tile one row and rebuilds neighbour links in both directions: it is
				// first removed from its old neighbours, then the new neighbours recompute so that
				// they include it. The fall speed is randomised between 150 and 300.
				tileNFall.coords.y--;
				tileNFall.gameObject.name = "tile_"+tileNFall.coords.x+"_"+tileNFall.coords.y;
				foreach (Tile tile in tileNFall.neighbors) {     //remove to old neighbors
					tile.neighbors.Remove(tileNFall);
				}
				tileNFall.SetNeighbors();
				foreach (Tile tile in tileNFall.neighbors) {    // neighbors of neighbors that include tile
					tile.SetNeighbors();
				}
				
				StartCoroutine(tileNFall.FallTile(ShiftCoordinates(tileNFall.coords.x, tileNFall.coords.y).y, 300*Random.Range(0.5f,1f)));
			}
		}		
	}

	/// <summary>
	/// Each counted column gets that many new tiles in its top rows. Example: with boardHeight 12
	/// and 2 tiles kicked from column 3, rows 11 and 10 are filled, spawning at rows 18 and 17. The
	/// tiles join tiles at once, so their landings reach TileFell's refalling branch.
	/// </summary>
	void TopUp() {
		toppingUp = true;

		tileObj = Resources.Load("Prefabs/tile_", typeof(GameObject)) as GameObject;
		tilesNeeedToTopUp = 0;
		foreach (int col in tilesToTopUp.Keys) {
			for(int i = tilesToTopUp[col]; i > 0; i--) {
				tilesNeeedToTopUp++;

				GameObject newTile = Instantiate(tileObj, ShiftCoordinates(col,boardHeight-i+7), Quaternion.identity) as GameObject;
				newTile.name = "tile_"+col+"_"+(boardHeight-i);
				newTile.transform.parent = transform;
				newTile.transform.GetChild(0).GetComponent<TextMesh>().text = Dict.instance.LetterByOccurrence();
				newTile.GetComponent<Tile>().letter = newTile.transform.GetChild(0).GetComponent<TextMesh>().text;
				newTile.GetComponent<Tile>().coords = new Vector2(col, boardHeight-i);
				tiles.Add(newTile.GetComponent<Tile>());
				newTile.GetComponent<Tile>().SetNeighbors();
				StartCoroutine(newTile.GetComponent<Tile>().FallTile(ShiftCoordinates(col,boardHeight-i).y, 330));
			}
		}
		// Cleared so that the next word's kicks are counted from zero.
		tilesToTopUp.Clear();
	}

	/// <summary>
	/// Raises every tile one row and adds a fresh bottom row that rises from row -4. This uses
	/// tileObj as loaded in CreateBoard or LoadBoardFromSave, and input stays locked until
	/// TileUnFell has counted down.
	/// </summary>
	public void MoveOneRowUp() {
		occluder.enabled = true;
		addingOneRow = true;
		addingNewRowTiles = tiles.Count;
		foreach (Tile tile in tiles) {
			tile.coords.y = tile.coords.y+1;
			tile.name = "tile_"+tile.coords.x+"_"+tile.coords.y;
			StartCoroutine(tile.UnFallTile(ShiftCoordinates(tile.coords.x,tile.coords.y).y, 40));		
		}
		
		for (int i = 0; i < boardWidth; i++) {
			GameObject newTile = Instantiate(tileObj, ShiftCoordinates(i, -4), Quaternion.identity) as GameObject;
			newTile.name = "tile_"+i+"_"+0;
			newTile.transform.parent = transform;
			newTile.transform.GetChild(0).GetComponent<TextMesh>().text = Dict.instance.LetterByOccurrence();
			newTile.GetComponent<Tile>().letter = newTile.transform.GetChild(0).GetComponent<TextMesh>().text;
			newTile.GetComponent<Tile>().coords = new Vector2(i, 0);
			tiles.Add(newTile.GetComponent<Tile>());
			StartCoroutine(newTile.GetComponent<Tile>().UnFallTile(ShiftCoordinates(i,0).y, 40));
			// Find returns null when no tile is in row 9 of column i, and tiles never contains
			// null; in that case the column's warning flag is cleared and the instantiated warning
			// object is removed.
			if (!tiles.Contains(tiles.Find(item => item.coords.x == i && item.coords.y == 9))) {
				colWarning[i] = false;
				Destroy(GameObject.Find("warning_col_"+i+"(Clone)"));
			}
		}

		foreach (Tile tile in tiles) {
			tile.SetNeighbors();
		}
	}

	/// <summary>
	/// Raises the displayed score by one every 0.05 s, so adding 72 takes 3.6 s; a bomb is granted
	/// whenever the display reaches 500, 1000, 2000, 5000 or 10000.
	/// </summary>
	IEnumerator AddScore(int scoreToAdd) {
		int scr = score;
		while (scoreToAdd > 0) {
			scoreToAdd--;
			scr++;
			scoreOnScreen.text = scr + "";
			if (scoreOnScreen.text == "500" 
				|| scoreOnScreen.text == "1000" 
				|| scoreOnScreen.text == "2000"
				|| scoreOnScreen.text == "5000" 
				|| scoreOnScreen.text == "10000") {
				plus.AddBomb();
			}
			yield return new WaitForSeconds(0.05f);
		}
	}

	/// <summary>
	/// The parameter selects the save slot, but the time field is written only when the current
	/// game type is 2. Example output: "K,0,0;E,1,0;57=2=1=", with the score following the last
	/// tile's ";".
	/// </summary>
	public void SaveBoardState(int gameType, int gameLang) {
		savedBoard = "";
		savedBoardWordsUsed = "";
		foreach (Tile tile in tiles) {
			savedBoard += tile.letter + "," + tile.coords.x + "," + tile.coords.y + ";";
		}
		
		string timeLeft = "";
		if (GameManager.instance.gameType == 2) {
			timeLeft = GameManager.instance.levelTimeleft+"";
		}
		savedBoard += score+"="+GameObject.Find("star_").GetComponent<Star>().starsLeft+"="+GameObject.Find("plus_").GetComponent<Plus>().plusesLeft+"="+timeLeft;
		foreach (string word in wordUsed.Keys) {
			savedBoardWordsUsed += word + "-" + wordUsed[word] + ";";
		}
		
		PlayerPrefs.SetString("savedBoard"+gameType+""+gameLang, savedBoard);
		PlayerPrefs.SetString("savedBoardWordsUsed"+gameType+""+gameLang, savedBoardWordsUsed);
		Debug.Log("saved: " + savedBoard);
	}

	public void LoadBoardFromSave() {
		tilesLoaded = 0;

		Star star = GameObject.Find("star_").GetComponent<Star>();
		Plus plus = GameObject.Find("plus_").GetComponent<Plus>();
		
		// Splitting the example "K,0,0;E,1,0;57=2=1=" on "=" gives tiles-plus-score, stars, pluses
		// and time; splitting the first part on ";" leaves the score as the last element, which is
		// why the tile loop stops one short.
		string[] savedData = savedBoard.Split('=');
		string[] tilesInBoardToLoad = savedData[0].Split(';');
		string[] savedWordsUsed = savedBoardWordsUsed.Split(';');
		// Counts are reset to zero and rebuilt by repeated AddStar and AddBomb calls.
		star.starsLeft = 0;
		plus.plusesLeft = 0;

		for (int i = 0; i < int.Parse(savedData[1]); i++)  // restore stars quantity
			star.AddStar();
		
		for (int j = 0; j < int.Parse(savedData[2]); j++)  // restore plus'es quantity
			plus.AddBomb();
		
		tiles.Clear();
		// Existing child tiles are destroyed; Destroy is deferred to the end of the frame, and the
		// new tiles are parented afterwards.
		foreach (Transform tile in transform) {  // clean board before create
			Destroy(tile.gameObject);
		}
		
		tileObj = Resources.Load("Prefabs/tile_", typeof(GameObject)) as GameObject;
		for (int i = 0; i < tilesInBoardToLoad.Length-1; i++) {
			tilesLoaded++;
			string[] tempArray = tilesInBoardToLoad[i].Split(',');
			float x = float.Parse(tempArray[1]);
			float y = float.Parse(tempArray[2]);
			GameObject newTile = Instantiate(tileObj, ShiftCoordinates(x, y+19), Quaternion.identity) as GameObject;

			newTile.name = "tile_" +x+"_"+y;
			newTile.transform.parent = transform;
			newTile.transform.GetChild(0).GetComponent<TextMesh>().text = tempArray[0];
			newTile.GetComponent<Tile>().letter = tempArray[0];
			newTile.GetComponent<Tile>().coords = new Vector2(x, y);
			StartCoroutine(newTile.GetComponent<Tile>().FallTile(ShiftCoordinates(x,y).y, 10)); //fall of new tiles at first
		}
		score = int.Parse(tilesInBoardToLoad[tilesInBoardToLoad.Length-1]);
		scoreOnScreen.text = score.ToString();
		
		wordUsed.Clear();
		// The trailing ";" leaves an empty last element, so the loop skips it.
		for (int i = 0; i < savedWordsUsed.Length - 1; i++) {
			wordUsed.Add(savedWordsUsed[i].Split('-')[0], int.Parse(savedWordsUsed[i].Split('-')[1]));
		}

		if (GameManager.instance.gameType == 2) {
			GameManager.instance.levelTimeleft = float.Parse(savedData[3]);
		}
	}

	//creating red rect top warning
	public void SetColumnWarning(int col) {
		// Loads a separate prefab for each column; the instantiated copy gets Unity's "(Clone)"
		// suffix, which MoveOneRowUp uses to find and remove it.
		string wTileName = "warning_col_" + col;
		
		GameObject wTilesObj = Instantiate(Resources.Load("Prefabs/"+wTileName, typeof(GameObject))) as GameObject;
		foreach (Transform wT in wTilesObj.transform) {
			wT.GetComponent<WarningTile>().StartCoroutine("StartWarn");
		}
	}

	// drawing line between connected tiles
	public void DrawLine() {
		// All "line"-tagged objects are removed first, then one segment is drawn between each
		// consecutive pair of tiles, so n tiles give n-1 lines.
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("line")) {
			Destroy(go);
		}
		for (int i = 0; i < word.Count-1; i++) {
			GameObject conLine = Instantiate(wordLine) as GameObject;
			LineRenderer lineRen = conLine.GetComponent<LineRenderer>();
			lineRen.SetVertexCount(2);
			lineRen.SetWidth(9f, 9f);
			lineRen.SetPosition(0, word[i].transform.position);
			lineRen.SetPosition(1, word[i+1].transform.position);
		}
	}




	/// <summary>
	/// Unregisters the same seven notifications that Start registers.
	/// </summary>
	void OnDestroy () {
		NotificationManager.instance.RemoveListener(this, "TileFell");
		NotificationManager.instance.RemoveListener(this, "TileUnFell");
		NotificationManager.instance.RemoveListener(this, "WordEnded");
		NotificationManager.instance.RemoveListener(this, "TileKicked");
		NotificationManager.instance.RemoveListener(this, "TileShifted");
		NotificationManager.instance.RemoveListener(this, "TileAddedToWord");
		NotificationManager.instance.RemoveListener(this, "TileRemovedFromWord");
	}
}
