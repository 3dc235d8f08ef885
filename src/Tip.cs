/*
 * Shows a floating tip that rises 200 units at 60 units per second, fading after the first 100,
 * then destroys itself; Update pushes it left when its computed right edge passes half the screen
 * width.
 */
using UnityEngine;
using System.Collections;

public class Tip : MonoBehaviour {
	
	Vector3	oldPos;
	
	Board	board;
	
	IEnumerator Emerge() {
		// When more than one tagged tip exists, waits 0.5 seconds first.
		if(GameObject.FindGameObjectsWithTag("tip").Length > 1) {
			yield return new WaitForSeconds(0.5f);
		}
		
		oldPos = transform.position;
		
		while(transform.position.y<oldPos.y+200f) {
			
			transform.position+=new Vector3(0,60f*Time.deltaTime,0);
			if(transform.position.y>oldPos.y+100f) renderer.material.color-=new Color(0,0,0,0.8f)*Time.deltaTime;
			
			
			yield return null;
		}
		
		Destroy(gameObject);
	}
	
	void Awake() {
		StartCoroutine(Emerge());
	}
	
	void Update() {
		// E.g. width 300 at x 500 on a 1280-unit screen gives 160, so the tip moves left 175.
		float rightEdge = renderer.bounds.size.x+transform.position.x-GameManager.instance.screenDimensionInUnits.x/2;
		if(rightEdge>0) {
			Debug.Log("overlapped, moving aside");
			transform.position-=new Vector3(rightEdge+15f,0,0);
		}
	}
	
	public string SetLabel() {
		string label = string.Empty;
		if(GameManager.instance.gameGUILabels.TryGetValue(gameObject.name, out label)) {
			return label;
		}
		return "_";
	}
}
