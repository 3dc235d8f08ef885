using UnityEngine;

/// <summary>
/// The alphabet panel that a star opens: tile_from shows the letter being replaced, tile_to the
/// letter picked from the panel's TileAlphabet tiles.
/// </summary>
public class Alphabet : MonoBehaviour {
	public Tile tile_from;
	public Tile tile_to;
}
