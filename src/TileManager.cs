/*
 * Stores placed tiles in a sparse grid keyed by x and then y, where EAST is x+1 and NORTH is y+1.
 * PlaceTile puts a tile in the cell beside its source and creates paired ExternalLink entries with
 * every neighbour whose facing side also has a link. LastFullTile and LoopLength walk the
 * resulting chain by moving to the next tile, turning the travel direction into that tile's entry
 * side through Connections, and asking the tile for its exit. The map is created in Start, so it
 * must run before any other call.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileManager : MonoBehaviour {

	/// <summary>
	/// The outer key is the column x and the inner key is the row y.
	/// </summary>
	public Dictionary<int,Dictionary<int, DirectionalTile>> map;
	
	void Start () {
		map = new Dictionary<int, Dictionary<int, DirectionalTile>>();
	}
	
	/// <summary>
	/// Returns the tile where the track ends, together with its open exit side. For example,
	/// travelling EAST into a tile enters it from WEST, and GetExitDirection(WEST) gives the
	/// heading out.
	/// </summary>
	public TileAndDirection LastFullTile(DirectionalTile sourceTile, DIRECTION goDirection) {
		
		DirectionalTile target = sourceTile;
		DIRECTION direction = goDirection;
		
		while (target.HasLink(direction) && target.NextTile(direction) != null) {
			target = target.NextTile(direction);
			
			direction = target.GetExitDirection(DirectionalLink.Connections[direction]);
			
			// Arriving back at the source with the same heading means the track is a closed loop
			// with no open end.
			if ( target == sourceTile && direction == goDirection) return null;
		}
		
		return new TileAndDirection(target, direction);
	}
	
	/// <summary>
	/// Counts the tiles passed before the walk returns to the source with the same heading, so a
	/// ring of four tiles gives 4; the result is -1 if the chain ends first.
	/// </summary>
	public int LoopLength( DirectionalTile sourceTile, DIRECTION goDirection) {
		
		int len = 0;
		
		DirectionalTile target = sourceTile;
		DIRECTION direction = goDirection;
		
		while (target.HasLink(direction) && target.NextTile(direction) != null) {
			target = target.NextTile(direction);
			
			direction = target.GetExitDirection(DirectionalLink.Connections[direction]);
			
			len++;
			if ( target == sourceTile && direction == goDirection) return len;
		}
		
		return -1;
	}
	
	/// <summary>
	/// True when the cell beside sourceTile in placeDirection is empty.
	/// </summary>
	public bool CanPlaceTile(DirectionalTile sourceTile, DIRECTION placeDirection) {
		
		int x = TileX(sourceTile);
		int y = TileY(sourceTile);
		
		switch (placeDirection) {
		case DIRECTION.EAST:
			x++;
			break;
		case DIRECTION.WEST:
			x--;
			break;
		case DIRECTION.NORTH:
			y++;
			break;
		case DIRECTION.SOUTH:
			y--;
			break;
		}
		return !HasTile(x,y);
	}
	
	public void PlaceTile( DirectionalTile sourceTile, DirectionalTile newTile, DIRECTION placeDirection ) {
	
		// A null source means this is the first tile, which is placed at the origin with no links.
		if (sourceTile == null) { //first tile
			AddTile(0,0,newTile);
			return;
		}
		else {
			
			switch (placeDirection) {
			case DIRECTION.EAST:
				AddTile(TileX(sourceTile)+1, TileY(sourceTile),newTile);
				break;
			case DIRECTION.WEST:
				AddTile(TileX(sourceTile)-1, TileY(sourceTile),newTile);
				break;
			case DIRECTION.NORTH:
				AddTile(TileX(sourceTile), TileY(sourceTile)+1,newTile);
				break;
			case DIRECTION.SOUTH:
				AddTile(TileX(sourceTile), TileY(sourceTile)-1,newTile);
				break;
			}
			
			// The tile links to its source only when both facing sides carry a link.
			if ( sourceTile.HasLink(placeDirection) && newTile.HasLink(DirectionalLink.Connections[placeDirection])) {
				sourceTile.externalLinks.Add(new ExternalLink(placeDirection, newTile));
				newTile.externalLinks.Add (new ExternalLink(DirectionalLink.Connections[placeDirection], sourceTile));
			}
			
			// Each of the four side checks skips the side that faces the source, because that side
			// was handled above. The other sides link to any neighbour that has a link on the
			// matching facing side.
			if ( DirectionalLink.Connections[placeDirection] != DIRECTION.NORTH && newTile.HasLink(DIRECTION.NORTH) ) {
				if ( HasTile(TileX (newTile), TileY (newTile) + 1) && GetTile(TileX (newTile), TileY (newTile) + 1).HasLink(DIRECTION.SOUTH)) {
					GetTile(TileX (newTile), TileY (newTile) + 1).externalLinks.Add( new ExternalLink( DIRECTION.SOUTH, newTile));
					newTile.externalLinks.Add( new ExternalLink( DIRECTION.NORTH, GetTile(TileX (newTile), TileY (newTile) + 1) ) );
				}
			}
			
			if ( DirectionalLink.Connections[placeDirection] != DIRECTION.SOUTH && newTile.HasLink(DIRECTION.SOUTH) ) {
				if ( HasTile(TileX (newTile), TileY (newTile) - 1) && GetTile(TileX (newTile), TileY (newTile) - 1).HasLink(DIRECTION.NORTH)) {
					GetTile(TileX (newTile), TileY (newTile) - 1).externalLinks.Add( new ExternalLink( DIRECTION.NORTH, newTile));
					newTile.externalLinks.Add( new ExternalLink( DIRECTION.SOUTH, GetTile(TileX (newTile), TileY (newTile) - 1) ) );
				}
			}
			
			if ( DirectionalLink.Connections[placeDirection] != DIRECTION.EAST && newTile.HasLink(DIRECTION.EAST) ) {
				if ( HasTile(TileX (newTile) + 1, TileY (newTile)) && GetTile(TileX (newTile) + 1, TileY (newTile)).HasLink(DIRECTION.WEST)) {
					GetTile(TileX (newTile) + 1, TileY (newTile)).externalLinks.Add( new ExternalLink( DIRECTION.WEST, newTile));
					newTile.externalLinks.Add( new ExternalLink( DIRECTION.EAST, GetTile(TileX (newTile) + 1, TileY (newTile)) ) );
				}
			}
			
			if ( DirectionalLink.Connections[placeDirection] != DIRECTION.WEST && newTile.HasLink(DIRECTION.WEST) ) {
				if ( HasTile(TileX (newTile) - 1, TileY (newTile)) && GetTile(TileX (newTile) - 1, TileY (newTile)).HasLink(DIRECTION.EAST)) {
					GetTile(TileX (newTile) - 1, TileY (newTile)).externalLinks.Add( new ExternalLink( DIRECTION.EAST, newTile));
					newTile.externalLinks.Add( new ExternalLink( DIRECTION.WEST, GetTile(TileX (newTile) - 1, TileY (newTile)) ) );
				}
			}
			
		}
	}
	
	/// <summary>
	/// Creates each column dictionary on demand. A duplicate cell is logged before Dictionary.Add,
	/// which throws for an existing key.
	/// </summary>
	public void AddTile(int x, int y, DirectionalTile newTile) {
		if ( !map.ContainsKey(x) ) {
			map.Add (x, new Dictionary<int, DirectionalTile>());
		}
		
		if ( map[x].ContainsKey(y)) {
			Debug.Log ("DOUBLE ADD: " + x + ", " + y);
		}
		
		map[x].Add (y, newTile);
	}
	
	/// <summary>
	/// Linear search through the columns; returns int.MinValue when the tile is not in the map.
	/// </summary>
	public int TileX(DirectionalTile tile) {
		foreach ( int x in map.Keys ) {
			if ( map[x].ContainsValue(tile)) return x;
		}
		return int.MinValue;
	}
	
	/// <summary>
	/// Scans every cell comparing references; returns int.MinValue when the tile is not in the map.
	/// </summary>
	public int TileY(DirectionalTile tile) {
		foreach ( int x in map.Keys ) {
			foreach ( int y in map[x].Keys ) {
				if ( map[x][y] == tile ) return y;
			}
		}
		return int.MinValue;
	}
	
	/// <summary>
	/// Reports whether the cell beside t in direction d is occupied. It throws UnityException if t
	/// has not been placed.
	/// </summary>
	public bool HasTile(DirectionalTile t, DIRECTION d) {
		int x = TileX(t);
		int y = TileY(t);
		
		if (x == int.MinValue || y == int.MinValue)
			throw new UnityException();
		
		switch (d) {
		case DIRECTION.NORTH:
			return HasTile(x,y+1);
		case DIRECTION.SOUTH:
			return HasTile(x,y-1);
		case DIRECTION.EAST:
			return HasTile(x+1,y);
		case DIRECTION.WEST:
			return HasTile(x-1,y);
		default:
			throw new UnityException();
		}
	}
	
	public bool HasTile(int x, int y) {
		if (!map.ContainsKey(x)) return false;
		if (!map[x].ContainsKey(y)) return false;
		return true;
	}
	
	/// <summary>
	/// Throws when the cell is empty, so callers check HasTile first, as PlaceTile does.
	/// </summary>
	public DirectionalTile GetTile(int x, int y) {
		if (map.ContainsKey(x) && map[x].ContainsKey(y)) {
			return map[x][y];
		}
		throw new UnityException();
	}
}

/// <summary>
/// Pairs a tile with a side; LastFullTile uses it to return where the walk stopped and which way it
/// was heading.
/// </summary>
public class TileAndDirection {
	
	public DirectionalTile tile;
	public DIRECTION direction;
	
	public TileAndDirection(DirectionalTile t, DIRECTION d) {
		tile = t;
		direction = d;
	}
}
