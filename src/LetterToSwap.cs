/*
 * Lets the player pick a replacement letter. On start, each clickable letter finds the star and
 * the tile it points at, and a click writes that letter onto the tile, recolours the tile as rare
 * or normal, posts StarUsed and destroys the whole picker.
 */
using UnityEngine;

public class LetterToSwap : MonoBehaviour {
	Tile tileToSwap;
	Star star;

	// Use this for initialization
	void Start () 
	{
		 star = GameObject.Find("star_").GetComponent<Star>();
        // The star's hitObj must already be set when this object starts, because the target tile
        // is stored only once, here.
        tileToSwap = star.hitObj.transform.GetComponent<Tile>();
	}

    void OnMouseDown()
    {
        star.newLetter = GetComponent<TextMesh>().text;
        tileToSwap.GetComponentInChildren<TextMesh>().text = star.newLetter;
        Debug.Log(star.newLetter[0]);

        // Rarity depends only on the first character of the chosen text.
        if (Dict.instance.rareLetters.Contains(star.newLetter[0]))
        {
            tileToSwap.rareLetter = true;
			tileToSwap.renderer.material.color = tileToSwap.colRareLett.ToColor();
        }
        else
        {
            tileToSwap.rareLetter = false;
            tileToSwap.renderer.material.color = tileToSwap.colDeselect.ToColor();
        }
        NotificationManager.instance.PostNotification(this, "StarUsed");
        Destroy(transform.parent.gameObject);

    }
}
