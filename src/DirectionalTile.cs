using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A track tile, one unit wide and centred on whole coordinates. links are its own paths;
/// externalLinks are the neighbours joined to it, filled by TileManager.PlaceTile.
/// </summary>
public class DirectionalTile : MonoBehaviour {

	public DirectionalLink[] links;
	public List<ExternalLink> externalLinks = new List<ExternalLink>();
	
	public bool HasLink(DIRECTION side) {
		foreach (DirectionalLink l in links) {
			if (l.dir1 == side || l.dir2 == side) return true;
		}
		return false;
	}
	
	/// <summary>
	/// The tile joined across side, or null.
	/// </summary>
	public DirectionalTile NextTile(DIRECTION side) {
		foreach (ExternalLink e in externalLinks) {
			if (e.direction == side) return e.tile;
		}
		return null;
	}
	
	/// <summary>
	/// The other end of the path that reaches entry; throws when no path does.
	/// </summary>
	public DIRECTION GetExitDirection(DIRECTION entry) {
		foreach (DirectionalLink l in links) {
			if (l.dir1 == entry) return l.dir2;
			if (l.dir2 == entry) return l.dir1;
		}
		throw new UnityException();
	}
	
	/// <summary>
	/// The world point in the middle of side.
	/// </summary>
	public Vector3 GetDirectionPosition(DIRECTION side) {
		switch (side) {
		case DIRECTION.NORTH:
			return transform.position + Vector3.forward * .5f;
		case DIRECTION.SOUTH:
			return transform.position - Vector3.forward * .5f;
		case DIRECTION.EAST:
			return transform.position + Vector3.right * .5f;
		default:
			return transform.position - Vector3.right * .5f;
		}
	}
}
