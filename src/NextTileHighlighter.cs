/*
 * Each frame, places a particle marker one unit past the open end of the track the mover is
 * following, and tints it blockedColor when a tile already fills that cell or defaultColor when
 * the cell is free.
 */
using UnityEngine;

public class NextTileHighlighter : MonoBehaviour {

	public TileMover mover;
	public TileManager manager;
	
	private DirectionalTile _currentTile;
	
	public Color blockedColor;
	public Color defaultColor;
	
	private ParticleSystem _system;
	
	void Update () {

		if (_currentTile == null || _currentTile != mover.CurrentTile) {
			_currentTile = mover.CurrentTile;
		}
		
		TileAndDirection last = manager.LastFullTile(_currentTile, mover.ExitDirection);
		
		// Null means the track closes into a loop with no open end, so the marker is parked far
		// above the board.
		if (last == null) {
			transform.position = Vector3.up * 1000;
			return;
		}
		
		transform.position = last.tile.transform.position;
		
		// The offsets match TileManager's grid, where NORTH is +z and EAST is +x, one unit per
		// cell.
		switch (last.direction) {
		case DIRECTION.NORTH:
			transform.position += Vector3.forward;
			break;
		case DIRECTION.SOUTH:
			transform.position -= Vector3.forward;
			break;
		case DIRECTION.EAST:
			transform.position += Vector3.right;
			break;
		case DIRECTION.WEST:
			transform.position -= Vector3.right;
			break;
		}
		
		if (_system == null) {
			_system = GetComponent<ParticleSystem>();
		}
		
		if (manager.HasTile(last.tile, last.direction)) {
			if (_system.startColor != blockedColor) {
				_system.startColor = blockedColor;
			}
		}
		else if (_system.startColor != defaultColor) {
			_system.startColor = defaultColor;
		}
	}
}
