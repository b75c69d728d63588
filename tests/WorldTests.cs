/*
 * Tests the world around play: restarting with saved records, clearing them with Backspace, ground
 * chunks, obstacles and trees built as the train travels, off-screen locators, and the camera's
 * follow, shake and drag. Keys and touches are queued on Host before a step to act as input.
 * Travel gives the train a long straight run so new ground is built ahead of it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class WorldTests : LevelTest {

	/// <summary>
	/// Lays twelve straight tiles and runs until the train is eleven cells east.
	/// </summary>
	void Travel() {
		Play();
		Lay(Enumerable.Repeat(WE, 12).ToArray());
		Run(11);
	}

	/// <summary>
	/// Returns the direct children of the named object that have the given name, which is how
	/// clones such as Ground(Clone) are counted.
	/// </summary>
	static List<Transform> Children(string parent, string name) {
		Transform p = Named(parent).transform;
		return Enumerable.Range(0, p.childCount).Select(p.GetChild).Where(c => c.name == name).ToList();
	}

	[Fact]
	public void RestartKeepsThePersistentObjectAndShowsSavedScores() {
		Play();
		// Five points and a stop at the track's end end the game; Space then reloads with the new
		// high score shown while Persistent carries over, and in the next game a touch does the
		// same.
		game.GivePoints(5);
		Run(4.5f);
		Assert.True(game.GameOver);
		GameObject persistent = Named("Persistent");
		Host.keysDown.Add(KeyCode.Space);
		Run(.1f);
		Assert.Equal("HIGH SCORE: 5", Text("HighScore"));
		Assert.Same(persistent, Named("Persistent"));
		Assert.NotSame(game, Object.FindObjectOfType<GameManager>());

		game = Object.FindObjectOfType<GameManager>();
		Level.Press("Play");
		Run(4.5f);
		Host.touches.Add(new Touch());
		Run(.1f);
		Assert.NotSame(game, Object.FindObjectOfType<GameManager>());
	}

	[Fact]
	public void BackspaceResetsTheScores() {
		Load();
		PlayerPrefs.SetInt("HighScore", 9);
		PlayerPrefs.SetInt("LoopScore", 4);
		// Backspace clears both saved records on the next frame.
		Host.keysDown.Add(KeyCode.Backspace);
		Host.Step();
		Assert.Equal(0, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(0, PlayerPrefs.GetInt("LoopScore"));
	}

	[Fact]
	public void WorldGrowsInChunksAroundTheTrain() {
		Load();
		// The start has 9 ground chunks and trees but no obstacles; after the run there are 12
		// chunks, every obstacle is at x 15 or more and fills the grid cell under it, and no tree
		// lies within 0.75 of an obstacle or station.
		Assert.Equal(9, Children("World", "Ground(Clone)").Count);
		Assert.Empty(Children("World", "Obstacle(Clone)"));
		Assert.NotEmpty(Children("World", "Tree(Clone)"));
		Travel();
		Assert.Equal(12, Children("World", "Ground(Clone)").Count);
		List<Transform> obstacles = Children("World", "Obstacle(Clone)");
		Assert.NotEmpty(obstacles);
		IEnumerable<Vector3> taken = obstacles.Select(o => o.position).Concat(Object.FindObjectsOfType<SpecialTile>().Select(s => s.transform.position));
		foreach (Transform o in obstacles) {
			Assert.True(o.position.x >= 15);
			Assert.Same(o.gameObject, At(Mathf.RoundToInt(o.position.x), Mathf.RoundToInt(o.position.z)).gameObject);
		}
		foreach (Transform tree in Children("World", "Tree(Clone)")) {
			Assert.DoesNotContain(taken, p => Vector3.Distance(p, tree.position) < .75f);
		}
	}

	[Fact]
	public void LocatorShowsOnceItsTileLeavesTheViewAndATapPansThereAndBack() {
		Play();
		Lay(Enumerable.Repeat(WE, 12).ToArray());
		OffscreenLocator start = Object.FindObjectsOfType<OffscreenLocator>().Single(l => l._tracking == At(0, 0).gameObject);
		Camera camera = Named("Main Camera").GetComponent<Camera>();
		// Each frame, the start tile's locator shows icon and arrow exactly when that tile is
		// outside the camera's 0 to 1 viewport range; at the end it sits at x -3.6, within the
		// ±2.7 vertical range.
		for (int i = Mathf.RoundToInt(11 / Host.frameTime); i > 0; i--) {
			Host.Step();
			Vector3 view = camera.WorldToViewportPoint(At(0, 0).transform.position);
			Assert.Equal(view.x < 0 || view.x > 1 || view.y < 0 || view.y > 1, start.icon.enabled && start.arrow.enabled);
		}
		Assert.True(start.icon.enabled);
		Assert.Equal(-3.6f, start.transform.localPosition.x, 3);
		Assert.InRange(start.transform.localPosition.y, -2.7f, 2.7f);
		OrthoSmoothFollow follow = Named("Camera Rig").GetComponent<OrthoSmoothFollow>();
		// Tapping the locator pans the camera to the tile and holds the train at speed 0; after 12
		// s both return.
		Host.Tap(start.gameObject);
		Assert.Same(At(0, 0).transform, follow.target);
		Assert.Equal(0, train.speed);
		Run(12);
		Assert.Same(train.transform, follow.target);
		Assert.Equal(1, train.speed);
	}

	[Fact]
	public void CameraFollowsWithASpeedDependentOffsetAndShakes() {
		Load();
		Transform rig = Named("Camera Rig").transform;
		OrthoSmoothFollow follow = rig.GetComponent<OrthoSmoothFollow>();
		Transform camera = Named("Main Camera").transform;
		Assert.Equal(rig.position, camera.position);
		Assert.Equal(rig.eulerAngles, camera.eulerAngles);
		// Before Play the rig settles at half its offset from the train, and at the full offset
		// once playing.
		Run(3);
		Assert.True(Vector3.Distance(rig.position, train.transform.position + follow.offset * .5f) < .1f);
		Level.Press("Play");
		Run(1.5f);
		Assert.True(Vector3.Distance(rig.position, train.transform.position + follow.offset) < 1);

		// A shake of 1 moves the camera within ±0.3, and it is back at zero 0.4 s later.
		EffectsManager.Instance.DoCameraShake(1);
		Host.Step();
		Assert.NotEqual(Vector3.zero, camera.localPosition);
		Assert.InRange(camera.localPosition.x, -.3f, .3f);
		Run(.4f);
		Assert.Equal(Vector3.zero, camera.localPosition);

		// An unknown setting name changes nothing.
		rig.GetComponent<OrthoSmoothFollowSettings>().SetNewParameters("Nope");
		Run(1);
		Assert.Equal(new Vector3(-4, 8, -4), follow.offset);
		Assert.True(follow.enabled);
	}

	[Fact]
	public void DragPansTheCameraAndItReturnsAfterReleaseOrAHold() {
		Load();
		Transform rig = Named("Camera Rig").transform;
		OrthoSmoothFollow follow = rig.GetComponent<OrthoSmoothFollow>();
		// A touch stops following; dragging 400 pixels left moves the rig 6 to 7 units and fades
		// in the scroll hint. After release, following resumes within 2.2 s and the hint is
		// removed.
		Run(1.1f);
		Host.touches.Add(new Touch { position = new Vector2(400, 300), phase = TouchPhase.Began });
		Host.Step();
		Assert.False(follow.enabled);
		SpriteRenderer hint = Named("ScrollHint").GetComponent<SpriteRenderer>();
		Vector3 before = rig.position;
		Host.touches[0] = new Touch { position = new Vector2(0, 300), phase = TouchPhase.Moved };
		Host.Step();
		Assert.InRange(Vector3.Distance(before, rig.position), 6, 7);
		Run(.25f);
		Assert.InRange(hint.color.a, .3f, .9f);
		Host.touches[0] = new Touch { phase = TouchPhase.Ended };
		Run(2.2f);
		Assert.True(follow.enabled);
		Assert.Null(Named("ScrollHint"));

		// A touch held without moving also stops following, which resumes after 1.1 s.
		Host.touches.Add(new Touch { position = new Vector2(400, 300), phase = TouchPhase.Began });
		Host.Step();
		Assert.False(follow.enabled);
		Run(1.1f);
		Assert.True(follow.enabled);
	}
}
