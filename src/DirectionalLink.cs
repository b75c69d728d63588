using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One path through a tile, joining the two sides dir1 and dir2.
/// </summary>
[System.Serializable]
public class DirectionalLink {
	
	public DIRECTION dir1, dir2;
	
	public DirectionalLink(DIRECTION d1, DIRECTION d2) {
		dir1 = d1;
		dir2 = d2;
	}
	
	//links are bidirectional, so we need a utility library along with ability to get the opposite direction
	/// <summary>
	/// Connections maps each side to its opposite and is used to find a neighbour's entry side.
	/// </summary>
	public static Dictionary<DIRECTION, DIRECTION> Connections = new Dictionary<DIRECTION, DIRECTION> {
		{ DIRECTION.NORTH, DIRECTION.SOUTH },
		{ DIRECTION.SOUTH, DIRECTION.NORTH },
		{ DIRECTION.WEST, DIRECTION.EAST },
		{ DIRECTION.EAST, DIRECTION.WEST }
	};
}
