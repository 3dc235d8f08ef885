/*
 * Lets the player drag a star token onto a board tile to swap that tile's letter through an
 * alphabet picker. Update tracks the pointer and highlights the hovered tile, blanking its text.
 * On a drop onto a tile, OnMouseUp pauses the game, stops the timer, spawns the alphabet prefab
 * that Start chose by game language, and hides every tile's letter. The star is spent later in
 * StarUsed, which is registered as a NotificationManager listener in Start and relies on hitObj
 * and oldLetter still describing the drop. AddStar adds a star with the same pulse as the plus
 * token.
 */
using UnityEngine;
using System.Collections;

public class Star : MonoBehaviour {

	private Vector3 oldPos;
	private Vector3 fullScale;
	private Board board;
	private TextMesh starCount;
	private GameObject alphabet;

	public bool playerDragsAStar;
	/// <summary>
	/// The dropped-on tile's letter, captured in OnMouseUp before the picker opens and printed on
	/// the right of StarUsed's tip.
	/// </summary>
	public string oldLetter;
	/// <summary>
	/// Start sets a lowercase a: Cyrillic for language 0, Latin for any other value. It is public
	/// and printed on the left of StarUsed's tip.
	/// </summary>
	public string newLetter;
	public int starsLeft;

	/// <summary>
	/// Rewritten only during a drag, so after the drop it keeps naming the chosen tile until
	/// StarUsed runs.
	/// </summary>
	public RaycastHit hitObj;

	void Start () {
		oldPos = transform.position;
		fullScale = transform.localScale;
		hitObj = new RaycastHit();
		board = GameObject.Find("Board").GetComponent<Board>();
		starCount = GameObject.Find("stars_tip_num").GetComponent<TextMesh>();

		switch (GameManager.instance.gameLanguage){
			case 0:
				newLetter = "а";
				break;
			case 1:
				newLetter = "a";
				break;
			default:
				newLetter = "a";
				break;
		}

		// Only languages 0 and 1 load an alphabet prefab; for any other value, alphabet stays
		// unassigned.
		if(GameManager.instance.gameLanguage == 0) {
			alphabet = Resources.Load("Prefabs/alphabetRU", typeof(GameObject)) as GameObject;
		} else if(GameManager.instance.gameLanguage == 1) {
			alphabet = Resources.Load("Prefabs/alphabetEN", typeof(GameObject)) as GameObject;
		}

		// The registered name is the string StarUsed, which matches the handler method below.
		NotificationManager.instance.AddListener(this, "StarUsed");
	}

	void Update () {
		if(playerDragsAStar) {
			transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0f, 0f, 400f);
			if(Physics.Raycast(transform.position, (Vector3.forward * 200), out hitObj)) {
				// Unlike the plus token, the star blanks the hovered tile's text, so every
				// clearing pass writes item.letter back.
				if(hitObj.transform.tag == "tile") {
					// отключаем подсветку у других тайлов
					foreach (Tile item in board.tiles.FindAll(item => item.playerUsedAStarOnThis == true)) {
						item.playerUsedAStarOnThis = false;
						item.GetComponentInChildren<TextMesh>().text = item.letter;
						item.RemoveExtraTile();
					}
					// подсвечиваем
					hitObj.transform.GetComponent<Tile>().playerUsedAStarOnThis = true;
					hitObj.transform.GetComponent<Tile>().AddExtraTile();
					hitObj.transform.GetComponentInChildren<TextMesh>().text = string.Empty;
				}
			} else {
				foreach (Tile item in board.tiles.FindAll(item => item.playerUsedAStarOnThis == true)) {
					item.playerUsedAStarOnThis = false;
					item.transform.GetComponentInChildren<TextMesh>().text = item.letter;
					item.RemoveExtraTile();
				}
			}
		}
	}

	void OnMouseDown () {
		// With no stars left the press is ignored, and OnMouseUp then does nothing.
		if(starsLeft > 0){
			// запрещаем менять буквы на звезду
			GetComponentInChildren<TextMesh>().text = string.Empty;

			// StopAllCoroutines also ends JustSwapped coroutines that StarUsed started on this
			// component.
			playerDragsAStar = true;
			// прерываем анимацию (возвращение на место)
			StopAllCoroutines();
			// A pulse from AddStar cut short here would leave the token shrunk.
			transform.localScale = fullScale;

			// меняем подсказку на кнопке бонуса
			board.tip_hint.name = "tip_hint_star";
			board.tip_hint.text = board.tip_hint.gameObject.GetComponent<TipHint>().SetLabel();
		}
	}

	void OnMouseUp () {
		// отменяем дргание тайла
		if(playerDragsAStar) {
			// The "*" is restored only when a drag ran, because OnMouseDown blanks it only in that
			// case.
			playerDragsAStar = false;
			// разрешем менять буквы на звезду
			GetComponentInChildren<TextMesh>().text = "*";
			
			if(hitObj.transform != null)
				// проверяем, есть тайл под пальцем или нет
				if(hitObj.transform.tag == "tile") {
					// использовали звезду на тайле
					GameManager.instance.gamePaused = true;
					GameManager.instance.StopTimer();

					// активировать алфавит и поменять надпись, а также доску не кликабельной
					GameObject al = Instantiate(alphabet) as GameObject;
					// Update's highlight blanked this text, so the letter is written back before
					// it is copied into oldLetter and into the picker's tile_from label.
					hitObj.transform.GetComponentInChildren<TextMesh>().text = hitObj.transform.GetComponent<Tile>().letter;
					oldLetter = hitObj.transform.GetComponent<Tile>().letter;
					al.GetComponent<Alphabet>().tile_from.GetComponentInChildren<TextMesh>().text = oldLetter;

					// Tiles are found by tag here, not through board.tiles.
					foreach (GameObject item in GameObject.FindGameObjectsWithTag("tile"))
					{
						item.GetComponent<Tile>().HiddenLetter(true);
					}
				}
			// отключаем подсветку
			foreach(Tile item in board.tiles.FindAll(item => item.playerUsedAStarOnThis == true)) {
				item.playerUsedAStarOnThis = false;
				item.GetComponentInChildren<TextMesh>().text = item.letter;
				item.RemoveExtraTile();
			}

			// возвращаем на место
			StartCoroutine(GetStarBack());
			// убираем подсказку
			board.tip_hint.text = string.Empty;
		}
	}

	public IEnumerator GetStarBack () {
		while(gameObject.transform.position.x != oldPos.x || gameObject.transform.position.y != oldPos.y) {
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, oldPos, Time.deltaTime * 10);
			yield return null;
		}
	}

	/// <summary>
	/// Spends one star and closes the picker. The tile named by hitObj from the drop gets the swap
	/// animation, while this method does not change its letter itself.
	/// </summary>
	void StarUsed (Component Sender) {
		starsLeft--;
		starCount.text = starsLeft + string.Empty;

		GameObject tip = Instantiate(Resources.Load("Prefabs/tip_positive", typeof(GameObject)) as GameObject, hitObj.transform.position - new Vector3(0f, 0f, 100f), Quaternion.identity) as GameObject;
		tip.name = "tip_istead";
		// The label has its last character cut off and sits between the two letters, e.g. a label
		// "xyz." gives newLetter, "xyz", oldLetter, separated by double spaces.
		tip.GetComponent<TextMesh>().text = newLetter + "  " + tip.GetComponent<Tip>().SetLabel().Remove(tip.GetComponent<Tip>().SetLabel().Length - 1) + "  " + oldLetter;

		// The picker is then removed by destroying the parent of btn_cancelAlphabet.
		StartCoroutine(hitObj.transform.GetComponent<Tile>().JustSwapped(hitObj.transform.GetComponent<Tile>()));

		// удаляем алфавит
		Destroy(GameObject.Find("btn_cancelAlphabet").transform.parent.gameObject);

		// A spent token is tinted hue 0 at half alpha; AddStar sets hue 0.33 again.
		if(starsLeft == 0){
			GetComponent<Renderer>().material.color = new HSBColor(0f, 1f, 1f, .5f).ToColor();
		}
	}

	public void AddStar () {
		GameObject tip = Instantiate(Resources.Load("Prefabs/tip_positive", typeof(GameObject)) as GameObject, new Vector3(-20f, -400f, -300f), Quaternion.identity) as GameObject;
		tip.name = "tip_staradded";
		tip.GetComponent<TextMesh>().text = "+" + tip.GetComponent<Tip>().SetLabel();

		starsLeft++;
		starCount.text = starsLeft + string.Empty;

		StartCoroutine(StarAddedAnimation());
		GetComponent<Renderer>().material.color = new HSBColor(0.33f, 1f, 1f, .5f).ToColor();
	}

	public IEnumerator StarAddedAnimation () {
		Vector3 startScale = transform.localScale;
		// This uses the same two-phase pulse as the plus token: steps grow by 1/0.91 while
		// shrinking to two thirds of the start scale, shrink by 1/1.05 while growing back, and
		// then snap to startScale.
		float timing = 100f * Time.deltaTime;
		transform.localScale -= new Vector3(1f, 1f, 0f);

		while(transform.localScale.x >= startScale.x / 1.5f) {
			timing /= 0.91f;
			transform.localScale -= new Vector3(timing, timing, 0f);
			yield return null;
		}

		while(transform.localScale.x <= startScale.x) {
			timing /= 1.05f;
			transform.localScale += new Vector3(timing, timing, 0f);
			yield return null;
		}
		transform.localScale = startScale;
	}
}
