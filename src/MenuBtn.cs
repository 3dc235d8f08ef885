/*
 * Handles clicks on menu and in-game buttons. The script sits on a child of the button object, and
 * OnMouseUpAsButton dispatches on that parent's name to change settings, start a game mode, answer
 * in-game dialogs or move to another menu. Menu changes go through SlideToMenu, which slides the
 * current menu root away, spawns the next menu prefab and destroys the old root. Sound, intro and
 * language state is shown through SwitchButton, both at wake and on the language notification.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MenuBtn : MonoBehaviour {
	
/// <summary>
/// Lets OnMouseUp undo the press offset only after OnMouseDown applied it.
/// </summary>
bool pressed;
private Material btn_on;
private Material btn_off;
public bool switcher;

	void OnMouseUpAsButton() {
		// Toggle buttons keep their collider after a click; all others disable it at once and
		// nothing here turns it back on, which blocks repeat clicks while a menu slides away.
		if(!switcher) 
			GetComponent<BoxCollider>().enabled = false;
	switch(transform.parent.name) {
		
		// START MENU---------------------------------------------------------------------------- //
		
		    case "btn_newGame":
				FadeBackground(3);
			
			Debug.Log(PlayerPrefs.GetInt("DemoLaunchCounter",0));
			if(GameManager.instance.InternetReachable()) GameManager.instance.ConnectServices();
			
			if(!GameManager.instance.fullversion) {
				// Without the full version, the mode menu opens while the stored DemoLaunchCounter
				// is 0 to 4; from 5 on, the full-version menu opens instead.
				if(PlayerPrefs.GetInt("DemoLaunchCounter",0) < 5) {
					StartCoroutine(SlideToMenu(GameManager.instance.menu_single));
				} else {
					StartCoroutine(SlideToMenu(GameManager.instance.menu_getFull));
				}
				
			} else {
				// The thanks screen shows once; the flag is saved to PlayerPrefs and to
				// GameManager so later presses go straight to the mode menu.
				if(!GameManager.instance.playerWasThanked) {
					StartCoroutine(	SlideToMenu(GameManager.instance.menu_thanks));
					PlayerPrefs.SetInt("playerWasThanked",1);
					GameManager.instance.playerWasThanked = true;
				} else {
					StartCoroutine(SlideToMenu(GameManager.instance.menu_single));	
				}
			}
			break;
				
		    case "btn_moreGames":
				Application.OpenURL("http://games-studio.example/games/");
				break;
				
		    case "btn_scores":
				FadeBackground(3);
				if(GameManager.instance.InternetReachable()) {
					GameManager.instance.LoadLeaderboards();
				} else {
					StartCoroutine(SlideToMenu(GameManager.instance.menu_noConnection));
				}
				break;

		   case "btn_fullVersion":
				FadeBackground(3);
				// Without connectivity no purchase is attempted and the no-connection menu opens
				// instead.
				if(GameManager.instance.InternetReachable()) {
					AndroidPurchases.PurchaseItem("fullversion");
					StartCoroutine(SlideToMenu(GameManager.instance.menu_main));
				} else {
					StartCoroutine(SlideToMenu(GameManager.instance.menu_noConnection));
				}
				break;
				
			case "btn_sounds":
					// Flips the setting, then redraws the button from the stored value.
					if(GameManager.instance.soundsEnabled) {
						GameManager.instance.SetSound(false);
					}
					else {
						GameManager.instance.SetSound(true);
					}
				SwitchButton(GameManager.instance.soundsEnabled);
				break;
				
			case "btn_intros":
					if(GameManager.instance.introsEnabled) {
						GameManager.instance.SetIntros(false);
					}
					else {
						GameManager.instance.SetIntros(true);
					}
				SwitchButton(GameManager.instance.introsEnabled);
				break;
				
		    case "btn_store":
				StartCoroutine(SlideToMenu(GameManager.instance.menu_store));
				break;
				
		    case "btn_about":
				StartCoroutine(SlideToMenu(GameManager.instance.menu_about));
				break;
				
			case "btn_lang0":
					ChangeLang(0);
				break;
				
			case "btn_lang1":
					ChangeLang(1);
				break;
			
		    case "btn_menuBack":
				DebugConsole.Clear();
				if(GameManager.instance.InternetReachable()) GameManager.instance.ConnectServices();
				StartCoroutine(SlideToMenu(GameManager.instance.menu_main));
				break;
				
			case "btn_menuBackSingle":
				StartCoroutine(SlideToMenu(GameManager.instance.menu_single));
				break;
				
			case "btn_resume":
					GameManager.instance.ResumeGame();
				break;
				
			case "btn_options":
					StartCoroutine(SlideToMenu(GameManager.instance.menu_options));
				break;
				
		    case "btn_singleplayer":
				StartCoroutine(SlideToMenu(GameManager.instance.menu_single));
				break;
				
		    case "btn_simple":
				FadeBackground(0);
				// With intros on, an intro menu for the mode comes first and its play button
				// starts the game; otherwise the mode is set and scene 1 loads directly.
				if(GameManager.instance.introsEnabled) {
					StartCoroutine(SlideToMenu(GameManager.instance.menu_arcade));
				} else {
					GameManager.instance.gameType = 0;
					Application.LoadLevel(1);
				}
				break;
			
		    case "btn_puzzle":
				FadeBackground(1);
				if(GameManager.instance.introsEnabled) {
					StartCoroutine(SlideToMenu(GameManager.instance.menu_puzzle));
				} else {
					GameManager.instance.gameType = 1;
					Application.LoadLevel(1);
				}
				break;
				
		    case "btn_survival":
				FadeBackground(2);
				if(GameManager.instance.introsEnabled) {
					StartCoroutine(SlideToMenu(GameManager.instance.menu_survival));
				} else {
					GameManager.instance.gameType = 2;
					Application.LoadLevel(1);
				}
				break;
				
		    case "btn_playAgain":
				// Stops running GameManager routines and the timer before reloading scene 1;
				// gameType is left as is, so the same mode restarts.
				GameManager.instance.StopAllCoroutines();
				GameManager.instance.StopTimer();
				NotificationManager.instance.RemoveRedundancies();
				Application.LoadLevel(1);
				break;
				
		    case "btn_playArcade":
				GameManager.instance.gameType = 0;
				Application.LoadLevel(1);
				break;
				
			case "btn_playPuzzle":
				GameManager.instance.gameType = 1;
				Application.LoadLevel(1);
				break;
				
			case "btn_playSurvival":
				GameManager.instance.gameType = 2;
				Application.LoadLevel(1);
				break;
				
			case "btn_quit":
				GameManager.instance.StopAllCoroutines();
				GameManager.instance.BackToMenu();
				break;
				
			case "btn_backWords_quit":
				Destroy(GameObject.Find("menu_bestWords"));
				GameManager.instance.ShowIngameMenu(GameManager.instance.menu_gameOver);
				break;
				
			case "btn_finish_yes_quit":
				Destroy(GameObject.Find("menu_yesno_finish"));
				Destroy(GameObject.Find("background_ingame_menus"));
				GameManager.instance.board.occluder.enabled = false;
				StartCoroutine(GameManager.instance.ShowGameOverScreen());
				break;
				
			case "btn_addrow_no_quit":
				Destroy(GameObject.Find("menu_yesno_addRow"));
				Destroy(GameObject.Find("background_ingame_menus"));
				GameManager.instance.ResumeGame();
				break;
			
			case "btn_addrow_yes_quit":
				Destroy(GameObject.Find("menu_yesno_addRow"));
				Destroy(GameObject.Find("background_ingame_menus"));
				GameManager.instance.ResumeGame();
				GameManager.instance.board.MoveOneRowUp();
				break;
			
			case "btn_finish_no_quit":
				Destroy(GameObject.Find("menu_yesno_finish"));
				Destroy(GameObject.Find("background_ingame_menus"));
				GameManager.instance.ResumeGame();
				break;
				
			case "hex_corner_1_done":
				GameManager.instance.ShowIngameMenu(GameManager.instance.menu_yesno_finish);
				break;
				
			case "hex_corner_2_pause":
				GameManager.instance.ShowIngameMenu(GameManager.instance.menu_paused);
				break;
				
			case "hex_corner_2_add":
				GameManager.instance.ShowIngameMenu(GameManager.instance.menu_yesno_addRow);
				break;
				
			case "hex_corner_2_extra":
				break;
				
			case "btn_okayAlphabet":
					AlphabetSelectOK();
				break;
				
			case "btn_cancelAlphabet":
					AlphabetSelectCancel();
				break;
				
			case "btn_tweetBest":
					GameManager.instance.Share(GameManager.instance.twitterMessage);
				break;
				
			case "btn_wordList":
				StartCoroutine(SlideToMenu(GameManager.instance.menu_wordsUsed));
				break;
				
			default:
				break;
		}
		// Runs after the switch for any parent whose name contains btn_bestWord; a "-" placeholder
		// opens nothing, otherwise AddressWikt plus the word is opened.
		if(transform.parent.name.Contains("btn_bestWord") && transform.GetChild(0).GetComponent<TextMesh>().text != "-") {
			Application.OpenURL(GameManager.instance.AddressWikt+transform.GetChild(0).GetComponent<TextMesh>().text);
		}
		
	}
	
	void OnMouseDown() {
		// Resets pitch to 1 for the click sound and shifts the button 9 units right and down as a
		// pressed look.
		GameManager.instance.sounds[0].pitch = 1f;
		GameManager.instance.sounds[0].Play();
		pressed = true;
		transform.Translate(9f, -9f, 0);
	}
	
	void OnMouseUp() {
		if(pressed)
			transform.Translate(-9f, 9f, 0);
	}
	
	public IEnumerator SlideToMenu(GameObject GO) {
		// The menu root is the grandparent: this object sits under the button, which sits under
		// the menu.
		Transform butObj = transform.parent.parent;
		
		for(int i = 0; i < butObj.childCount; i++) {
			GameManager.instance.sounds[1].Play();
			
			// Each child slides left 150 units per frame until x reaches -1000, one child after
			// another, with a sound per child.
			while(butObj.GetChild(i).transform.position.x > -1000) {
				butObj.GetChild(i).transform.position-=new Vector3(150f,0,0);
				yield return null;
			}
		}
		
		GameObject newMenu = (GameObject)Instantiate(GO);
		// Strips the "(Clone)" suffix so lookups by plain name match; the new menu's own Awake has
		// already run with the suffix.
		newMenu.name = newMenu.name.Replace("(Clone)", string.Empty);
		Destroy(butObj.gameObject);		
	}
	
	void Awake() {
		
		btn_on = (Material)Resources.Load("Materials/btns/btn_simple_on",typeof(Material));
		btn_off = (Material)Resources.Load("Materials/btns/btn_simple_off",typeof(Material));
		
		// Sets the label and language state now, without waiting for a notification.
		LangIsSet(this);
		
		if(transform.parent.name.Contains("btn_sound")) { 
			if(GameManager.instance.soundsEnabled) {
				SwitchButton(true);
			} else {
				SwitchButton(false);
			}
		}
		
		if(transform.parent.name.Contains("btn_intros")) { 
			if(GameManager.instance.introsEnabled) {
				SwitchButton(true);
			} else {
				SwitchButton(false);
			}
		}
	}
	
	void AlphabetSelectOK() {
		GameManager.instance.gamePaused = false;
		
		// Needs a "star_" object whose Star holds hitObj, the tile being changed, and newLetter,
		// the chosen letter.
		Star star = GameObject.Find("star_").GetComponent<Star>();
		
		Tile tileToSwap = star.hitObj.transform.GetComponent<Tile>();
		
		tileToSwap.GetComponentInChildren<TextMesh>().text = star.newLetter;
		
		// Only the first character of newLetter is checked against the active rare-letter list to
		// pick the tile colour.
		if(Dict.instance.rareLetters.Contains(star.newLetter[0])) {
			tileToSwap.rareLetter = true;
			tileToSwap.renderer.material.color = tileToSwap.colRareLett.ToColor();		
		} else {
			tileToSwap.rareLetter = false;
			tileToSwap.renderer.material.color = tileToSwap.colDeselect.ToColor();		
		}
		
		if(GameManager.instance.board.word.Contains(tileToSwap)) {
			
			// Finds the tile's index in the current word by coords and replaces that character in
			// the on-screen text, e.g. index 2 of "CAT" with O gives "CAO", then rechecks the
			// word.
			int position = GameManager.instance.board.word.FindIndex(
					delegate(Tile item)
					{ return item.coords == tileToSwap.coords;}
					);
			
			char[] letters = GameManager.instance.board.wordOnScreen.text.ToCharArray();
			letters[position] = star.newLetter[0];
			GameManager.instance.board.wordOnScreen.text = new string(letters);
			GameManager.instance.board.WordExists();
			
		}
		
		NotificationManager.instance.RemoveRedundancies();
		NotificationManager.instance.PostNotification(this, "StarUsed"); 
		
		// Letters hidden during selection are shown again before the timer restarts.
		foreach(Tile tile in GameManager.instance.board.tiles) {
			tile.HiddenLetter(false);
		}
		
		GameManager.instance.StartTimer();
	}
	
	public void AlphabetSelectCancel() {
		
		// Removes the dialog root two levels up, then unpauses, restarts the timer and shows
		// hidden letters again.
		Destroy(transform.parent.gameObject.transform.parent.gameObject);
		GameManager.instance.gamePaused = false;
		GameManager.instance.StartTimer();
		
		foreach(Tile tile in GameManager.instance.board.tiles) {
			tile.HiddenLetter(false);
		}
	}
	
	public void SwitchButton(bool on) {
		GameObject child = transform.GetChild(0).gameObject;
		
		if(!on) {
			child.renderer.material = btn_off;
		} else {
			child.renderer.material = btn_on;
		}
	}
	
	void Start() {
		// Registers this component with NotificationManager under "LangIsSet".
		NotificationManager.instance.AddListener(this,"LangIsSet");
	}
	
	void LangIsSet(Component Sender) { 
		string label = string.Empty;
		
		// Labels are looked up by the button's name; a missing key leaves the text unchanged.
		if(GameManager.instance.gameGUILabels.TryGetValue(transform.parent.name, out label)) {
			transform.parent.GetComponentInChildren<TextMesh>().text = label;
		}
		
		if(transform.parent.name.Contains("btn_lang")) { 
			// A language button lights up when its name contains the language number, so
			// gameLanguage 1 lights btn_lang1.
			if(transform.parent.name.Contains(GameManager.instance.gameLanguage+string.Empty)) {
				SwitchButton(true);
			} else {
				SwitchButton(false);
			}
		}
	}
	
	void ChangeLang(int lang) {
		// Posts "SetLang" only on a real change, so tapping the current language does nothing.
		if (GameManager.instance.gameLanguage != lang) {
				GameManager.instance.gameLanguage = lang;
				NotificationManager.instance.PostNotification(this, "SetLang"); 
		}
	}
	
	/// <summary>
	/// Callers pass 0 to 2 for the three modes and 3 from the new game, scores and full-version
	/// buttons.
	/// </summary>
	public void FadeBackground(int gameType) {
		GameManager.instance.FadeBackground(gameType);
	}
}
