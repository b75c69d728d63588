/*
 * Records that a tile's given side connects to a neighbouring tile.
 */
using UnityEngine;

[System.Serializable]
public class ExternalLink {

	public DIRECTION direction;
	public DirectionalTile tile;
	
	public ExternalLink(DIRECTION d, DirectionalTile t) {
		direction = d;
		tile = t;
	}
}
