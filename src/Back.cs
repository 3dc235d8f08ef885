/*
 * Fits the background to the screen size, 25 units smaller for background_flat, tiling its texture
 * once per 100 units unless it is the vignette.
 */
using UnityEngine;

public class Back : MonoBehaviour {
	void Awake () {
		float offset = 0f;
		if(name == "background_flat") offset = 25f;
		
		transform.localScale = new Vector3(GameManager.instance.screenDimensionInUnits.x-offset, GameManager.instance.screenDimensionInUnits.y-offset, 25f);
		
		if(name!="background_vignette")
			renderer.material.mainTextureScale = new Vector2(transform.localScale.x/100, transform.localScale.y/100);
	}
}
