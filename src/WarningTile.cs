/*
 * Pulses the object's alpha between 0 and 0.25, keeping its RGB, until stopped; OnDestroy stops
 * every coroutine on this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WarningTile : MonoBehaviour {
	public IEnumerator StartWarn(){
		Color oldColor = renderer.material.color;
		float colValue = 0.0f;
		while (true) {
			colValue = Mathf.Abs (Mathf.Sin (1.75f * Time.time) * 0.25f);
			renderer.material.color = new Color(oldColor.r, oldColor.g, oldColor.b, colValue);
			yield return null;
		}
	}
	void OnDestroy(){
		StopAllCoroutines ();
	}
}
