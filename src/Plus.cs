/*
 * Lets the player drag a plus token onto a board tile, which marks that tile as a rare letter and
 * spends one plus from the on-screen count. While a drag is active, Update follows the pointer and
 * raycasts each frame to keep at most one hovered tile highlighted, storing the hit in hitObj.
 * OnMouseUp then reads that hit and applies the plus through PlusUsed. After a drop the token
 * glides back home, and AddBomb adds a plus with a shrink-and-grow pulse.
 */
using UnityEngine;
using System.Collections;

public class Plus : MonoBehaviour {

	/// <summary>
	/// Home position and scale are captured in Start; GetPlusBack returns the token to oldPos and
	/// OnMouseDown restores fullScale.
	/// </summary>
	private Vector3 oldPos;
	private Vector3 fullScale;
	private Board board;
	private TextMesh plusCount;
	private GameObject alphabet;

	/// <summary>
	/// Rewritten only while playerDragsAPlus is true, so after release it still names the drop
	/// target that PlusUsed reads; its transform is null until a ray has hit something.
	/// </summary>
	public RaycastHit hitObj;
	public bool playerDragsAPlus;
	public int plusesLeft;

	void Start () {

		oldPos = transform.position;
		fullScale = transform.localScale;
		hitObj = new RaycastHit();
		board = GameObject.Find("Board").GetComponent<Board>();
		plusCount = GameObject.Find("pluses_tip_num").GetComponent<TextMesh>();
	}

	void Update () {

		if(playerDragsAPlus) {
			transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0f, 0f, 400f);
			// The 200 only scales the direction; with no distance argument, Unity casts the ray
			// with no length limit.
			if(Physics.Raycast(transform.position, (Vector3.forward * 200), out hitObj)) {
				// The pass clears every flagged tile, including the hovered one, before flagging
				// the hit, so at most one tile stays highlighted; hitting a non-tile collider
				// leaves the old highlight as it is.
				if(hitObj.transform.tag == "tile") {
					// отключаем подсветку у других тайлов
					foreach (Tile item in board.tiles.FindAll(item => item.playerUsedAPlusOnThis == true)) {
						item.playerUsedAPlusOnThis = false;
						item.GetComponentInChildren<TextMesh>().text = item.letter;
						item.RemoveExtraTile();
					}
					// подсвечиваем
					hitObj.transform.GetComponent<Tile>().playerUsedAPlusOnThis = true;
					hitObj.transform.GetComponent<Tile>().AddExtraTile();
				}
			} else {
				// Only a complete miss clears the highlight.
				foreach (Tile item in board.tiles.FindAll(item => item.playerUsedAPlusOnThis == true)) {
					item.playerUsedAPlusOnThis = false;
					item.transform.GetComponentInChildren<TextMesh>().text = item.letter;
					item.RemoveExtraTile();	
				}
			}
		}
	}

	void OnMouseDown () {
		// With no pluses left the press does nothing, so no drag starts and OnMouseUp skips its
		// work.
		if(plusesLeft > 0){
			// запрещаем менять буквы на плюс
			GetComponentInChildren<TextMesh>().text = string.Empty;
			
			// JustSwapped coroutines started by PlusUsed run on this component, so the
			// StopAllCoroutines below ends them as well as the return glide and the pulse.
			playerDragsAPlus = true;
			// прерываем анимацию (возвращение на место)
			StopAllCoroutines();
			// A pulse from AddBomb cut short here would leave the token shrunk.
			transform.localScale = fullScale;
			// меняем подсказку на кнопке бонуса
			board.tip_hint.name = "tip_hint_plus";
			board.tip_hint.text = board.tip_hint.gameObject.GetComponent<TipHint>().SetLabel();
		}
	}
		
	void OnMouseUp () {
		// Разрешаем менять буквы на плюс
		GetComponentInChildren<TextMesh>().text = "^";

		if (playerDragsAPlus) {
			// отменяем дргание тайла
			playerDragsAPlus = false;
			
			// This guards against the drop happening before any ray has hit.
			if(hitObj.transform != null)
				// проверяем, есть тайл под пальцем или нет
				if(hitObj.transform.tag == "tile"){
					// использовали плюск на тайле
					PlusUsed();
				}
			// отключаем подсветку
			foreach(Tile item in board.tiles.FindAll(item => item.playerUsedAPlusOnThis == true)) {
				item.playerUsedAPlusOnThis = false;
				item.RemoveExtraTile();
			}
			// возвращаем на место
			StartCoroutine(GetPlusBack());
			// убираем подсказку
			board.tip_hint.text = string.Empty;
		}
	}

	public IEnumerator GetPlusBack() {

		// Each frame Lerp closes 10*deltaTime of the remaining gap, e.g. 20% at 0.02 s per frame;
		// only x and y are compared.
		while(gameObject.transform.position.x != oldPos.x || gameObject.transform.position.y != oldPos.y) {			
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, oldPos, Time.deltaTime * 10);			
			yield return null;
		}
	}

	void PlusUsed () {
		hitObj.transform.GetComponent<Tile>().rareLetter = true;
		hitObj.transform.GetComponent<Tile>().SetRareColor();

		GameManager.instance.board.WordExists();

		// The count has no floor here, but PlusUsed is only reached after a drag, and a drag needs
		// plusesLeft > 0.
		plusesLeft--;
		plusCount.text = plusesLeft + string.Empty;

		// The tip spawns at the tile's position, shifted 100 units toward negative z.
		GameObject tip = Instantiate(Resources.Load("Prefabs/tip_positive", typeof(GameObject)) as GameObject, hitObj.transform.position - new Vector3(0f, 0f, 100f), Quaternion.identity) as GameObject;
		tip.name = "tip_plusUsed";
		tip.GetComponent<TextMesh>().text = hitObj.transform.GetComponent<Tile>().letter + " " + tip.GetComponent<Tip>().SetLabel();

		StartCoroutine(hitObj.transform.GetComponent<Tile>().JustSwapped(hitObj.transform.GetComponent<Tile>()));
		hitObj.transform.GetComponentInChildren<TextMesh>().text = hitObj.transform.GetComponent<Tile>().letter;

		// A spent token is tinted hue 0 at half alpha; AddBomb sets hue 0.33 again.
		if(plusesLeft == 0){
			GetComponent<Renderer>().material.color = new HSBColor(0f, 1f, 1f, .5f).ToColor();
		}
	}

	public void AddBomb () {
		GameObject tip = Instantiate(Resources.Load("Prefabs/tip_positive", typeof(GameObject)) as GameObject, new Vector3(-20f, -400f, -300f), Quaternion.identity) as GameObject;
		tip.name = "tip_plusadded";
		tip.GetComponent<TextMesh>().text = "+" + tip.GetComponent<Tip>().SetLabel();

		plusesLeft++;
		plusCount.text = plusesLeft + string.Empty;

		StartCoroutine(PlusAddedAnimation());
		GetComponent<Renderer>().material.color = new HSBColor(0.33f, 1f, 1f, .5f).ToColor();
	}

	public IEnumerator PlusAddedAnimation () {
		Vector3 startScale = transform.localScale;
		// Example at deltaTime 0.02 with startScale.x 30: timing is 2 and the scale drops to 29.
		// Steps then grow by 1/0.91 (about 2.2, 2.4, 2.7, 2.9) until x falls below 20. The grow
		// loop then shrinks each step by 1/1.05 until x passes 30, and the last line snaps back to
		// the exact start scale.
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
