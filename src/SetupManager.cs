/*
 * Caps the frame rate at 60 and builds the opening track of three west–east tiles at x = 0, 1 and
 * 2, then starts the mover on the first tile heading east.
 */
using UnityEngine;

public class SetupManager : MonoBehaviour {
	public TileMover mover;
	public TileManager manager;

	public DirectionalTile WETile;
	public DirectionalTile WNTile;
	public DirectionalTile SETile;
	public DirectionalTile SWTile;
	public DirectionalTile NSTile;
	public DirectionalTile Tile4;
	public DirectionalTile NETile;

	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;
		DirectionalTile tile1 = Instantiate(WETile, Vector3.zero, Quaternion.identity) as DirectionalTile;
		// Only the first tile is registered by grid position; the next ones are linked through
		// PlaceTile from their east neighbour.
		manager.AddTile(0, 0, tile1);
		
		DirectionalTile tile2 = Instantiate(WETile, Vector3.right, Quaternion.identity) as DirectionalTile;
		manager.PlaceTile(tile1, tile2, DIRECTION.EAST);
		
		DirectionalTile tile3 = Instantiate(WETile, Vector3.right * 2, Quaternion.identity) as DirectionalTile;
		manager.PlaceTile(tile2, tile3, DIRECTION.EAST);

		// Set them to be parented to us, just to keep the Editor clean
		tile1.transform.parent = transform;
		tile2.transform.parent = transform;
		tile3.transform.parent = transform;

		mover.SetInitialTile(tile1, DIRECTION.EAST);
	}
}
