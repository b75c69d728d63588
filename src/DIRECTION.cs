/*
 * The four compass sides that name tile link ends and movement headings.
 */
using UnityEngine;

public enum DIRECTION {
	NORTH,
	SOUTH,
	WEST,
	EAST
}
