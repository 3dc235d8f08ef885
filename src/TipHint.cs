/*
 * Starts with empty text; SetLabel only returns the name-keyed label or "_" for a caller to show.
 */
using UnityEngine;

public class TipHint : MonoBehaviour {
	
	
	void Start() {
		gameObject.GetComponent<TextMesh>().text = string.Empty;
	}
	
	public string SetLabel() {
		string label = string.Empty;
		if(GameManager.instance.gameGUILabels.TryGetValue(gameObject.name, out label)) {
			return label;
		}
		return "_";
	}
}
