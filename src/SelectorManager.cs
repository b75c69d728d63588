/*
 * Places the chosen tile after the last filled tile ahead of the mover, awards place points, and
 * picks new tile indices by weighted random choice.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectorManager : MonoBehaviour {
	public TileSelection[] tileOptions;
	public RandomTileSelector[] selectors;

	public TileMover mover;
	public TileManager manager;

	public GameManager gameManager;

	float totalWeight;

	List<float> modifiedWeights = new List<float>();

	Dictionary<int, Dictionary<int, Material>> _materialMap;

	public void PlaceTile(RandomTileSelector selector) {
		// A null result or a refused placement means there is no open end to build on, so the
		// click does nothing.
		TileAndDirection lastTile = manager.LastFullTile(mover.CurrentTile, mover.ExitDirection);
		if(lastTile == null
              || !manager.CanPlaceTile(lastTile.tile, lastTile.direction)) {
			return;
		}

		DirectionalTile newTile = Instantiate(tileOptions[selector.TileIndex].prefab) as DirectionalTile;
		newTile.transform.position = lastTile.tile.transform.position;
		newTile.transform.parent = gameManager.transform;

		// NORTH is +z (Vector3.forward) and EAST is +x, so the new tile sits one unit away in the
		// open direction.
		switch(lastTile.direction) {
		case DIRECTION.NORTH:
			newTile.transform.position += Vector3.forward;
			break;
		case DIRECTION.SOUTH:
			newTile.transform.position -= Vector3.forward;
			break;
		case DIRECTION.EAST:
			newTile.transform.position += Vector3.right;
			break;
		case DIRECTION.WEST:
			newTile.transform.position -= Vector3.right;
			break;
		}

		manager.PlaceTile(lastTile.tile, newTile, lastTile.direction);

		gameManager.AddTile();
		EffectsManager.Instance.DoPointGainEffect(newTile.transform.position, gameManager.placePoints);
	}

	public int GetNewTile() {
		modifiedWeights.Clear();
		// Count - 1 is the index of the option just added. Its weight is halved once for each
		// selector already showing that option, which makes repeats less likely.
		foreach(TileSelection option in tileOptions) {
			modifiedWeights.Add(option.weight);
			foreach(RandomTileSelector tileSelector in selectors) {
				if(tileSelector.TileIndex == modifiedWeights.Count - 1) {
					modifiedWeights[modifiedWeights.Count - 1] /= 2;
				}
			}
		}

		totalWeight = 0f;
		foreach(float f in modifiedWeights) {
			totalWeight += f;
		}
		// For example, weights 4 and 2 with both selectors on option 0 give 1 and 2 (total 3). A
		// roll of 2.5 leaves 1.5 after option 0 and -0.5 after option 1, so 1 is returned.
		float random = Random.Range(0, totalWeight);
		for(int i = 0; i < modifiedWeights.Count; i++) {
			random -= modifiedWeights[i];
			if(random <= 0f) {
				return i;
			}
		}

		// Fallback for a roll that leaves a positive remainder after every weight.
		return modifiedWeights.Count - 1;
	}
}

[System.Serializable]
public class TileSelection {
	public DirectionalTile prefab;
	public float weight;

	public Texture display;
}
