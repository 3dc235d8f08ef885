/*
 * Drives a menu screen once it is spawned: tints its buttons by game mode, removes
 * version-specific items, and slides each child in from the right one at a time.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour {
	public Material	orange;
	public Material	blue;
	public Material	green;
	public Material	red;
	public Material	purple;
	public Material	pink;
	
	void Start () {
	}
	
	void Awake () {
		
		orange = (Material)Resources.Load("Materials/btns/btn_simple_orange",typeof(Material));
		purple = (Material)Resources.Load("Materials/btns/btn_simple_purple",typeof(Material));
		green = (Material)Resources.Load("Materials/btns/btn_simple_green",typeof(Material));
		red = (Material)Resources.Load("Materials/btns/btn_simple_red",typeof(Material));
		
		StartCoroutine(SlideMenu());
		
		// Modes 0, 1 and 2 tint orange, green and purple; quit buttons and children with no
		// sub-objects keep their material.
		switch(GameManager.instance.gameType) {
		case 0:
			foreach(Transform child in transform) {
				if(child.childCount>0
					&& !child.name.Contains("quit")) {
					child.GetChild(0).renderer.material = orange;
				}
			}
			break;
			
		case 1:
			foreach(Transform child in transform) {
				if(child.childCount>0
					&& !child.name.Contains("quit")) {
					child.GetChild(0).renderer.material = green;
				}
			}
			break;
			
		case 2:
			foreach(Transform child in transform) {
				if(child.childCount>0
					&& !child.name.Contains("quit")) {
					child.GetChild(0).renderer.material = purple;
				}
			}
			break;
		default:
			break;
		}
		
		if(GameManager.instance.fullversion && gameObject.name == "menu_about(Clone)") {
			Destroy(GameObject.Find("text_03"));
		}
	}
	
	IEnumerator SlideMenu() {
		
		// These name checks run inside Awake, before SlideToMenu strips the "(Clone)" suffix, so
		// they must include it.
		if(gameObject.name == "menu_bestWords(Clone)") {
			GameManager.instance.ShowWordsList();
		}
		
		if(gameObject.name == "menu_main(Clone)" && GameManager.instance.fullversion) {
			DestroyImmediate(GameObject.Find("tip_version_02"));
		}
		
		for(int i = 0; i < transform.childCount; i++) {
			GameManager.instance.sounds[1].Play();
			
			
			// Children move left 250 units per frame, one after another, then snap to x = 0
			// because the last step can overshoot.
			while(transform.GetChild(i).transform.position.x > 0) {
				
				transform.GetChild(i).transform.position-=new Vector3(250f,0,0);
				yield return null;
				
			}
			transform.GetChild(i).transform.position = Vector3.Scale(new Vector3(0f,1f,1f), transform.GetChild(i).transform.position);
			

		}
	}
}
