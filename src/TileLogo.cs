/*
 * A decorative tile that ignores mouse input and takes its hue from the static col, which the
 * first Awake picks in 0.1–5. OnDestroy clears col, so the next logo tile draws a new one.
 */
using UnityEngine;

public class TileLogo : Tile {

	public static float col = 0;

	void Start () {
		SetColor ();
	}
	void Awake(){
		if (col == 0)
			col = Random.Range (0.1f, 5f);
	}

	public override void OnMouseUp(){
		// nothing
	}
	
	public override void OnMouseOver(){
		// do nothing
	}
	
	public override void OnMouseDown(){
		// nothing
	}

	public override void SetColor(){
		// The hue spans 0.4 sixths of the color wheel above col.
		colDeselect = new HSBColor (Random.Range (col, col + 0.4f) * 60/360, 0.35f, 0.8f, 1f);
		renderer.material.color = colDeselect.ToColor ();
	}

	void OnDestroy(){
		if (col != 0) {
			col = 0;
		}
	}
}
