/*
 * On wake, shows the GUI label keyed by this object's name, or "_" if none.
 */
using UnityEngine;

public class Label : MonoBehaviour {
	void Awake() {
		gameObject.GetComponent<TextMesh>().text = SetLabel();
	}
	
	public string SetLabel() {
		string label = string.Empty;
		if(GameManager.instance.gameGUILabels.TryGetValue(gameObject.name, out label)) {
			return label;
		}
		return "_";
	}
}
