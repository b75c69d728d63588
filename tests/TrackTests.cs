/*
 * Tests the track: the starting layout, the train's run, laying tiles from selectors, rerolls,
 * stations, crossing points, loops and crashes, and TileManager's grid lookups. Tiles sit on an
 * integer grid keyed by x and z; the level starts with straight WE tiles from (0,0) to (2,0) and
 * the train on the first, so the next tile goes to (3,0). Tests force a selector's face with
 * SelectSpecificTile before tapping, so the random roll doesn't decide what is laid. Outcomes are
 * read back through UI text, PlayerPrefs and the scores and achievements Social records.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using System.Linq;
using Xunit;

public class TrackTests : LevelTest {

	[Fact]
	public void StartLaysThreeTilesAndAStationAndShowsTheIntro() {
		// Records start at 0; the station lies 3 to 6 cells out on both axes, fills its own grid
		// cell, and is what the locator tracks.
		Load();
		Assert.Equal("HIGH SCORE: 0", Text("HighScore"));
		Assert.Equal("BIGGEST LOOP: 0", Text("HighLoop"));
		for (int x = 0; x < 3; x++) {
			Assert.Equal("WE(Clone)", At(x, 0).name);
		}
		Assert.Same(At(1, 0), At(0, 0).NextTile(DIRECTION.EAST));
		Assert.Same(At(0, 0), train.CurrentTile);
		SpecialTile station = Object.FindObjectOfType<SpecialTile>();
		Vector3 p = station.transform.position;
		Assert.InRange(Math.Abs(p.x), 3, 6);
		Assert.InRange(Math.Abs(p.z), 3, 6);
		Assert.Same(station.gameObject, At((int)p.x, (int)p.z).gameObject);
		Assert.Same(station.gameObject, Object.FindObjectOfType<OffscreenLocator>()._tracking);
	}

	[Fact]
	public void PlayRunsTheTrainToTheEndOfTheTrackSlowingOnTheLastTile() {
		// The train reaches (1,0) within 1.5 s; on the last tile it covers under 90% of its
		// full-speed distance per 0.1 s, and it stops at x 2.5, half a cell past the centre of
		// (2,0).
		Play();
		Assert.Null(Named("Intro"));
		Assert.Equal("0", Text("Points"));
		Run(1.5f);
		Assert.Same(At(1, 0), train.CurrentTile);
		float x = train.transform.position.x;
		Run(.1f);
		float fullSpeed = train.transform.position.x - x;
		Run(1.1f);
		x = train.transform.position.x;
		Run(.1f);
		Assert.True(train.transform.position.x - x < fullSpeed * .9f);
		Run(3);
		Assert.True(train.IsStopped);
		Assert.Equal(new Vector3(2.5f, 0, 0), train.transform.position);
	}

	[Fact]
	public void TapLaysTheShownTileAtTheEndAndRollsAnother() {
		Play();
		Run(.5f);
		// Tile4 joins both ways with (2,0) and scores 1, also shown by a popup; the selector's Old
		// face then shows the laid kind while a new one is rolled.
		RandomTileSelector selector = Selector(1);
		selector.SelectSpecificTile(Tile4);
		Assert.Equal("Tile4", Face(selector, "New"));
		int smoke = EffectsManager.Instance.smokeParticles.particleCount;
		Host.Tap(selector.gameObject);
		DirectionalTile laid = At(3, 0);
		Assert.Equal("Tile4(Clone)", laid.name);
		Assert.Same(laid, At(2, 0).NextTile(DIRECTION.EAST));
		Assert.Same(At(2, 0), laid.NextTile(DIRECTION.WEST));
		Assert.Equal("1", Text("Points"));
		Assert.Equal("1", Named("Points(Clone)").GetComponent<SimplePointsEffect>().text.text);
		Assert.Equal("Tile4", Face(selector, "Old"));
		// By 0.4 s the pop sound plays and 10 smoke particles were added; by 0.7 s the dropped
		// model is back at rest.
		Run(.4f);
		Assert.True(Sound("Pop").isPlaying);
		Assert.Equal(smoke + 10, EffectsManager.Instance.smokeParticles.particleCount);
		Run(.3f);
		Assert.Equal(Vector3.zero, laid.transform.GetChild(0).localPosition);

		// A tap when the end is blocked lays nothing.
		tiles.AddTile(4, 0, Copy(game.specialTile));
		// The station at (4,0) fills the cell ahead of Tile4, so points stay 1 and Tile4 gets no
		// east neighbour.
		Host.Tap(selector.gameObject);
		Assert.Equal("1", Text("Points"));
		Assert.Null(laid.NextTile(DIRECTION.EAST));
	}

	[Fact]
	public void DroppedModelFallsBackFromItsPeakToRest() {
		Play();
		Lay(WE);
		// Half a second after the drop the model is still above rest but below 0.19, on its way
		// down from the peak.
		Transform model = At(3, 0).transform.GetChild(0);
		Run(.5f);
		Assert.InRange(model.localPosition.y, .01f, .19f);
		Assert.NotNull(model.GetComponent<DropEffect>());
	}

	[Fact]
	public void RerollRollsAllSelectorsOnceAndWiggles() {
		Play();
		// One tap drops the count to 00, and each Old face keeps the Tile4 it showed; the button's
		// x shakes and is back to 0 by 0.6 s. A second tap at 00 changes nothing, so the forced WE
		// faces stay New.
		RandomTileSelector[] selectors = { Selector(1), Selector(2), Selector(3) };
		foreach (RandomTileSelector s in selectors) {
			s.SelectSpecificTile(Tile4);
		}
		GameObject reroll = Named("Reroll");
		Host.Tap(reroll);
		Assert.Equal("00", Text("Count"));
		Assert.All(selectors, s => Assert.Equal("Tile4", Face(s, "Old")));
		Assert.True(Sound("Reroll").isPlaying);
		Run(.2f);
		Assert.NotEqual(0, ((RectTransform)reroll.transform).anchoredPosition.x);
		Run(.4f);
		Assert.Equal(0, ((RectTransform)reroll.transform).anchoredPosition.x);

		foreach (RandomTileSelector s in selectors) {
			s.SelectSpecificTile(WE);
		}
		Host.Tap(reroll);
		Assert.Equal("00", Text("Count"));
		Assert.All(selectors, s => Assert.Equal("WE", Face(s, "New")));
	}

	[Fact]
	public void EnteringAStationRewardsAndRemovesItsLocator() {
		Play();
		// A station placed east of (2,0), with its own locator, is entered within 3 s: it gives 3
		// points, raises the count to 02, tips the reroll button, starts its particles, shakes the
		// camera, records the visit achievement and removes that locator.
		DirectionalTile station = Copy(game.specialTile);
		station.transform.position = new Vector3(3, 0, 0);
		tiles.PlaceTile(At(2, 0), station, DIRECTION.EAST);
		game.locator.AddNewTracker(station.gameObject, game.specialTileIcon);
		Run(3);
		Assert.Same(station, train.CurrentTile);
		Assert.Equal("3", Text("Points"));
		Assert.Equal("02", Text("Count"));
		Assert.NotEqual(0, Named("Reroll").transform.localEulerAngles.z);
		Assert.True(station.GetComponentInChildren<ParticleSystem>().enableEmission);
		Assert.NotEqual(Vector3.zero, Named("Main Camera").transform.localPosition);
		Assert.Equal(100, Social.achievements["ACHIEVEMENT_ID_VISITASTATION"]);
		Assert.DoesNotContain(Object.FindObjectsOfType<OffscreenLocator>(), l => l._tracking == station.gameObject);
	}

	[Fact]
	public void StationsComeEachMultipleOfPointsAndRepeatVisitsCount() {
		Play();
		// Counts station tiles over every column of the map. Nine points add none, and reaching
		// ten adds one.
		Func<int> stations = () => tiles.map.Values.SelectMany(column => column.Values).Count(t => t.GetComponent<SpecialTile>() != null);
		int before = stations();
		game.GivePoints(9);
		Host.Step();
		Assert.Equal(before, stations());
		game.GivePoints(1);
		Host.Step();
		Assert.Equal(before + 1, stations());

		// Entering the same station a second time records SAMESTATIONTWICE; the first entry
		// doesn't.
		SpecialTile station = Object.FindObjectOfType<SpecialTile>();
		station.PlayerEntered(game);
		Assert.False(Social.achievements.ContainsKey("ACHIEVEMENT_ID_SAMESTATIONTWICE"));
		station.PlayerEntered(game);
		Assert.True(Social.achievements.ContainsKey("ACHIEVEMENT_ID_SAMESTATIONTWICE"));
	}

	[Fact]
	public void CrossingAVisitedTileGivesCrossPoints() {
		Play();
		// Tile4 goes at (3,0); WN, SW and SE bend the track north, back west and south into Tile4
		// again, and NS lies beyond it. Five tiles make 5 points, and re-entering Tile4 adds 2
		// with a double toot.
		Lay(Tile4, WN, SW, SE, NS);
		Run(6.5f);
		Assert.Equal("5", Text("Points"));
		Run(.5f);
		Assert.Same(At(3, 0), train.CurrentTile);
		Assert.Equal("7", Text("Points"));
		Assert.True(Sound("DoubleToot").isPlaying);
	}

	[Fact]
	public void ClosingALoopEndsTheGameAndSavesTheRecords() {
		// The loop scores 7 for the seven laid tiles and 10 loop points, seven plus the three
		// starting tiles; both are new records, saved to PlayerPrefs and Social. By 1.2 s the
		// camera offset is 14 straight up, and a second later the loop effect is off.
		Play();
		LayLoop();
		Host.Step();
		Assert.True(game.GameOver);
		Assert.Equal("7", Text("Points"));
		Assert.Equal("10", Text("LoopPoints"));
		Assert.NotNull(Named("NewHighScore"));
		Assert.NotNull(Named("NewBigLoop"));
		Assert.Equal(7, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(10, PlayerPrefs.GetInt("LoopScore"));
		Assert.True(game.loopEffectObject.activeSelf);
		Assert.Equal(100, Social.achievements["ACHIEVEMENT_ID_MAKEALOOP"]);
		Assert.Equal(7, Social.scores["LEADERBOARD_ID_HIGHSCORE"]);
		Assert.Equal(10, Social.scores["LEADERBOARD_ID_BIGGESTLOOP"]);
		Run(1.2f);
		Assert.Equal(new Vector3(0, 14, 0), Named("Camera Rig").GetComponent<OrthoSmoothFollow>().offset);
		Run(1);
		Assert.False(game.loopEffectObject.activeSelf);
	}

	[Fact]
	public void ATakenCellAheadEndsTheGameAndTheTrainExplodes() {
		Play();
		// An obstacle in the cell ahead ends the game without stopping the train; 1.5 s on, the
		// body has left its parent, is no longer kinematic and was pushed up with force 500, with
		// the crash sound and 30 explosion particles.
		tiles.AddTile(3, 0, Copy(Object.FindObjectOfType<InifinteWorldManager>().obstacles[0]));
		Run(2);
		Assert.True(game.GameOver);
		Assert.False(train.IsStopped);
		Assert.Null(Named("LoopSection"));
		Assert.NotNull(Named("GameOver"));
		Rigidbody body = Object.FindObjectOfType<Exploder>().toExplode;
		Run(1.5f);
		Assert.False(body.isKinematic);
		Assert.Null(body.transform.parent);
		Assert.Equal(500, body.force.y);
		Assert.True(Sound("Crash").isPlaying);
		Assert.Equal(30, EffectsManager.Instance.explosionSystems[0].particleCount);
	}

	[Fact]
	public void AStoppedTrainEndsTheGameOnlyWithEndGameOnStop() {
		// Stopping at the track's end doesn't end the game while endGameOnStop is false; setting
		// it true ends it on the next frame.
		Play();
		game.endGameOnStop = false;
		Run(4);
		Assert.True(train.IsStopped);
		Assert.False(game.GameOver);
		game.endGameOnStop = true;
		Host.Step();
		Assert.True(game.GameOver);
		Assert.Null(Named("LoopSection"));
	}

	[Fact]
	public void MarkerShowsTheNextCellAndWhetherItIsBlocked() {
		Load();
		// The marker sits on the next cell, (3,0), white while empty and red once taken; after a
		// loop closes it is moved 1000 up, out of view.
		Transform marker = Named("NextTile").transform;
		ParticleSystem particles = marker.GetComponent<ParticleSystem>();
		Host.Step();
		Assert.Equal(new Vector3(3, 0, 0), marker.position);
		Assert.Equal(Color.white, particles.startColor);
		tiles.AddTile(3, 0, Copy(game.specialTile));
		Host.Step();
		Assert.Equal(Color.red, particles.startColor);

		Host.Clear();
		Play();
		LayLoop();
		Host.Step();
		Assert.Equal(Vector3.up * 1000, Named("NextTile").transform.position);
	}

	[Fact]
	public void PlaceTileJoinsOnlySidesThatBothCarryTrack() {
		Load();
		SetupManager setup = Object.FindObjectOfType<SetupManager>();
		DirectionalTile ns = Copy(setup.NSTile), sw = Copy(setup.SWTile), we = Copy(setup.WETile);
		// NS east of (2,0) takes (3,0), but the two share no track side, so neither links across
		// that edge; SW north of NS joins through south, and WE west of SW joins east but has no
		// south.
		tiles.PlaceTile(At(2, 0), ns, DIRECTION.EAST);
		tiles.PlaceTile(ns, sw, DIRECTION.NORTH);
		tiles.PlaceTile(sw, we, DIRECTION.WEST);
		Assert.Same(ns, At(3, 0));
		Assert.Null(At(2, 0).NextTile(DIRECTION.EAST));
		Assert.Null(ns.NextTile(DIRECTION.WEST));
		Assert.Same(sw, ns.NextTile(DIRECTION.NORTH));
		Assert.Same(ns, sw.NextTile(DIRECTION.SOUTH));
		Assert.Same(sw, we.NextTile(DIRECTION.EAST));
		Assert.Null(we.NextTile(DIRECTION.SOUTH));
	}

	[Fact]
	public void WalksFindTheOpenEndOrGoRoundARing() {
		Load();
		SetupManager setup = Object.FindObjectOfType<SetupManager>();
		DirectionalTile ne = Copy(setup.NETile), wn = Copy(setup.WNTile), sw = Copy(setup.SWTile), se = Copy(setup.SETile);
		// NE, WN, SW and SE placed round (10,10) close a ring of 4, so LoopLength gives 4 and
		// LastFullTile finds no open end; the starting straight gives -1, and its open end is
		// (2,0) facing east.
		tiles.AddTile(10, 10, ne);
		tiles.PlaceTile(ne, wn, DIRECTION.EAST);
		tiles.PlaceTile(wn, sw, DIRECTION.NORTH);
		tiles.PlaceTile(sw, se, DIRECTION.WEST);
		Assert.Same(ne, se.NextTile(DIRECTION.SOUTH));
		Assert.Equal(4, tiles.LoopLength(ne, DIRECTION.EAST));
		Assert.Null(tiles.LastFullTile(ne, DIRECTION.EAST));
		Assert.Equal(-1, tiles.LoopLength(At(0, 0), DIRECTION.EAST));
		TileAndDirection end = tiles.LastFullTile(At(0, 0), DIRECTION.EAST);
		Assert.Same(At(2, 0), end.tile);
		Assert.Equal(DIRECTION.EAST, end.direction);

		// Once moved to their grid positions, the ring carries the train at speed 1 through one
		// tile a second and back to NE.
		foreach (DirectionalTile t in new[] { ne, wn, sw, se }) {
			t.transform.position = new Vector3(tiles.TileX(t), 0, tiles.TileY(t));
		}
		train.SetInitialTile(ne, DIRECTION.EAST);
		train.speed = 1;
		foreach (DirectionalTile next in new[] { wn, sw, se, ne }) {
			Run(1);
			Assert.Same(next, train.CurrentTile);
		}
	}

	[Fact]
	public void LookupsThrowOffTheGridOrWithoutAPath() {
		Load();
		DirectionalTile loose = Copy(game.specialTile);
		// HasTile on a tile not in the grid, GetTile on an empty cell, an exit from a side without
		// track, and AddTile on a taken cell all throw; CanPlaceTile is false where (1,0) already
		// sits and true on the empty cell north.
		Assert.Throws<UnityException>(() => tiles.HasTile(loose, DIRECTION.EAST));
		Assert.Throws<UnityException>(() => tiles.GetTile(50, 50));
		Assert.Throws<UnityException>(() => At(0, 0).GetExitDirection(DIRECTION.NORTH));
		Assert.Throws<ArgumentException>(() => tiles.AddTile(0, 0, loose));
		Assert.False(tiles.CanPlaceTile(At(0, 0), DIRECTION.EAST));
		Assert.True(tiles.CanPlaceTile(At(0, 0), DIRECTION.NORTH));
	}

	[Fact]
	public void NewTilesHalveTheWeightOfKindsAlreadyShown() {
		Play();
		SelectorManager selectors = Object.FindObjectOfType<SelectorManager>();
		for (int n = 1; n <= 3; n++) {
			Selector(n).SelectSpecificTile(WE);
		}
		// Three selectors show WE, so 4000 draws at that share give about 89, checked within 40 to
		// 140.
		int shown = Enumerable.Range(0, 4000).Count(i => selectors.GetNewTile() == WE);
		// Weight 1/8 of 5.625 in all: about 2%, against 15% unhalved.
		Assert.InRange(shown, 40, 140);
	}
}
