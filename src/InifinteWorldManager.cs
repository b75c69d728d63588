/*
 * Fills the ground in 10-by-10 chunks around toSpawnAround. Start spawns the 3-by-3 chunks around
 * the origin, and Update spawns the 3-by-3 around the chunk the target stands in; _spawned makes
 * each chunk spawn once. A chunk gets random decorations on cells whose corners touch no tile,
 * random obstacle tiles registered with TileManager away from the middle, and one ground piece.
 * Placing an obstacle removes the decorations touching it, which _decorationReference finds by
 * cell.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InifinteWorldManager : MonoBehaviour {
	public Decoration[] decorations;
	public GameObject[] groundPieces;
	public DirectionalTile[] obstacles;
	public float obstacleChance = 0.03f;
	/// <summary>
	/// Chunks whose index lies within this length of the origin get no obstacles: (2,0) has
	/// magnitude 2 and gets none, while (2,1) has about 2.24 and may.
	/// </summary>
	public float obstacleExclusion = 2;

	public float baseDecorationChance = 0.5f;

	public TileManager manager;

	public GameObject toSpawnAround;

	List<Vector2> _spawned = new List<Vector2>();
	/// <summary>
	/// Decorations are stored by cell x, then z, so a later obstacle can find and remove its
	/// neighbours.
	/// </summary>
	Dictionary<int, Dictionary<int, GameObject>> _decorationReference = new Dictionary<int, Dictionary<int, GameObject>>();

	// Use this for initialization
	void Start () {
		Spawn(new Vector2(0, 0));
		Spawn(new Vector2(1, 0));
		Spawn(new Vector2(-1, 0));
		Spawn(new Vector2(0, 1));
		Spawn(new Vector2(0, -1));
		Spawn(new Vector2(1, 1));
		Spawn(new Vector2(-1, 1));
		Spawn(new Vector2(-1, -1));
		Spawn(new Vector2(1, -1));
	}
	
	// Update is called once per frame
	void Update () {
		// Finds the target's chunk: position 14 gives 1.4, chunk 1; position 16 gives 1.6, chunk
		// 2.
		Vector2 index = new Vector2(Mathf.RoundToInt(toSpawnAround.transform.position.x / 10.0f), Mathf.RoundToInt(toSpawnAround.transform.position.z / 10.0f));
		Spawn(index + new Vector2(0, 0));
		Spawn(index + new Vector2(1, 0));
		Spawn(index + new Vector2(-1, 0));
		Spawn(index + new Vector2(0, 1));
		Spawn(index + new Vector2(0, -1));
		Spawn(index + new Vector2(1, 1));
		Spawn(index + new Vector2(-1, 1));
		Spawn(index + new Vector2(-1, -1));
		Spawn(index + new Vector2(1, -1));
	}

	void Spawn(Vector2 index) {
		if(_spawned.Contains(index)) {
			return;
		}

		// Chunk i covers cells i*10-5 to i*10+4 on each axis, so chunk 1 spans x from 5 to 14.
		for(int x = -5; x < 5; x++) {
			for(int z = -5; z < 5; z++) {
				if(UnityEngine.Random.Range(0.0f, 1f) <= baseDecorationChance) {
					int decorationIndex = 0;
					float totalWeight = 0f;
					foreach(Decoration d in decorations) {
						totalWeight += d.weight;
					}
					// Weighted pick: with weights 1 and 3 the total is 4, and a draw of 2.5 falls
					// to 1.5 after the first weight and to -1.5 after the second, choosing index
					// 1.
					float currentRand = UnityEngine.Random.Range(0, totalWeight);
					for(int i = 0; i < decorations.Length; i++) {
						currentRand -= decorations[i].weight;
						if(currentRand <= 0f) {
							decorationIndex = i;
							break;
						}
					}

					// A decoration sits at the cell's +0.5 corner, which cells (x,z), (x+1,z),
					// (x,z+1) and (x+1,z+1) share; a tile in any of them skips it. The draws above
					// are made either way.
					if(manager.HasTile((int)index.x * 10 + x, (int)index.y * 10 + z)
					   || manager.HasTile((int)index.x * 10 + x + 1, (int)index.y * 10 + z)
					   || manager.HasTile((int)index.x * 10 + x, (int)index.y * 10 + z + 1)
					   || manager.HasTile((int)index.x * 10 + x + 1, (int)index.y * 10 + z + 1)) {
						// continue also skips this cell's obstacle check.
						continue;
					}
					GameObject inst = Instantiate(decorations[decorationIndex].prefab) as GameObject;
					inst.transform.position = new Vector3(x + 0.5f + index.x * 10.0f, 0, z + 0.5f + index.y * 10.0f);
					inst.transform.localEulerAngles = Vector3.up * UnityEngine.Random.Range(0, 4) * 90;

					int finX = x + (int)index.x * 10;
					int finZ = z + (int)index.y * 10;
					if(!_decorationReference.ContainsKey(finX)) {
						_decorationReference.Add(finX, new Dictionary<int, GameObject>());
					}
					// Chunks cover disjoint cells and spawn once, so no earlier entry exists for
					// this cell when Add is called.
					_decorationReference[finX].Add(finZ, inst);

					inst.transform.parent = transform;
				}

				if(index.magnitude > obstacleExclusion && !manager.HasTile((int)index.x * 10 + x, (int)index.y * 10 + z) && UnityEngine.Random.Range(0f, 1f) <= obstacleChance) {
					int obstacleIndex = UnityEngine.Random.Range(0, obstacles.Length);
					DirectionalTile inst = Instantiate(obstacles[obstacleIndex]) as DirectionalTile;
					inst.transform.position = new Vector3(x + index.x * 10.0f, 0, z + index.y * 10.0f);
					inst.transform.parent = transform;
					inst.transform.localEulerAngles = Vector3.up * UnityEngine.Random.Range(0, 4) * 90;

					manager.AddTile((int)index.x * 10 + x, (int)index.y * 10 + z, inst);

					// A decoration of cell (a,b) touches cells a to a+1 and b to b+1, so the ones
					// touching the new obstacle belong to cells x-1 to x and z-1 to z.
					ClearDecorationsAround((int)index.x * 10 + x, (int)index.y * 10 + z);
				}
			}
		}

		GameObject ground = Instantiate(groundPieces[UnityEngine.Random.Range(0, groundPieces.Length)], new Vector3(index.x * 10.0f, 0, index.y * 10.0f), Quaternion.identity) as GameObject;
		ground.transform.parent = transform;
		_spawned.Add(index);
	}

	public void ClearDecorationsAround(int x, int z) {
		for(int i = -1; i <= 0; i++) {
			for(int j = -1; j <= 0; j++) {
				if(_decorationReference.ContainsKey(x + i) && _decorationReference[x + i].ContainsKey(z + j)) {
					Destroy(_decorationReference[x + i][z + j]);
					_decorationReference[x + i].Remove(z + j);
				}
			}
		}
	}
}

/// <summary>
/// Host.CopyFields copies a field of a class type only when that type is serializable, so without
/// this attribute the decorations array would be left out of copies made by Host.Clone.
/// </summary>
[Serializable]
public class Decoration {
	public GameObject prefab;
	public float weight;
}
