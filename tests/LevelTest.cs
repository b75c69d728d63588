using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a cleared engine; Load builds the example's level, seeded, and the rest drive it.
/// </summary>
public abstract class LevelTest {
	protected const int WE = 0, NS = 1, WN = 2, NE = 3, SE = 4, SW = 5, Tile4 = 6;

	protected GameManager game;
	protected TileManager tiles;
	protected TileMover train;

	protected LevelTest() {
		Host.Clear();
	}

	/// <summary>
	/// Loads level 0 and runs its first frame.
	/// </summary>
	protected void Load() {
		Random.seed = 1;
		Level.Register();
		Host.LoadLevel(0);
		Host.Step();
		game = Object.FindObjectOfType<GameManager>();
		tiles = Object.FindObjectOfType<TileManager>();
		train = Object.FindObjectOfType<TileMover>();
	}

	protected void Play() {
		Load();
		Assert.True(Level.Press("Play"));
	}

	protected static void Run(float seconds) {
		for (int i = Mathf.RoundToInt(seconds / Host.frameTime); i > 0; i--) {
			Host.Step();
		}
	}

	protected static GameObject Named(string name) {
		return GameObject.Find(name);
	}

	protected static string Text(string name) {
		return Named(name).GetComponent<Text>().text;
	}

	protected static RandomTileSelector Selector(int n) {
		return Named("Selector" + n).GetComponent<RandomTileSelector>();
	}

	/// <summary>
	/// Lays each kind in turn from Selector1, as a tap after it shows that kind.
	/// </summary>
	protected static void Lay(params int[] kinds) {
		foreach (int kind in kinds) {
			Selector(1).SelectSpecificTile(kind);
			Host.Tap(Selector(1).gameObject);
		}
	}

	/// <summary>
	/// From the end at (2,0): up to row 1, back west and down into the start tile, 10 tiles round.
	/// </summary>
	protected static void LayLoop() {
		Lay(WN, SW, WE, WE, WE, SE, NE);
	}

	protected DirectionalTile At(int x, int z) {
		return tiles.GetTile(x, z);
	}

	protected static DirectionalTile Copy(DirectionalTile prefab) {
		return (DirectionalTile)Object.Instantiate(prefab);
	}

	protected static AudioSource Sound(string name) {
		return Object.FindObjectOfType<SoundManager>().sounds.First(s => s.name == name).audio;
	}

	protected static string Face(RandomTileSelector selector, string face) {
		return selector.GetComponentsInChildren<MeshRenderer>().SelectMany(r => r.materials).First(m => m.name.Contains(face)).mainTexture.name;
	}
}
