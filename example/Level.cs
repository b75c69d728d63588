/*
 * Builds the game's one level in code: prefab objects come first and are taken out of the scene
 * with Host.Prefab, so they serve only as templates to copy. The scene objects follow, wired to
 * one another and to those prefabs through their fields. Register hands Build to Host as level 0,
 * and Host.LoadLevel runs it while waking is held back, so no script sees a half-wired field. Each
 * button records its click action in _buttons, which Press looks up by object name for the command
 * loop in Program.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// The host's part of the game's one level: what a scene file would hold, built in code with
/// blank art. Register makes Build level 0, so Application.LoadLevel builds it again.
/// </summary>
public static class Level {

	/// <summary>
	/// Each UI button of the current level and what its onClick calls.
	/// </summary>
	static readonly Dictionary<GameObject, Action> _buttons = new Dictionary<GameObject, Action>();

	/// <summary>
	/// Host keeps the builder under index 0. Host.LoadLevel(0) calls it again, as does a pending
	/// level request at the end of Host.Step, each time after destroying every object whose root is
	/// not kept.
	/// </summary>
	public static void Register() {
		Host.RegisterLevel(0, Build);
	}

	/// <summary>
	/// A press on the active button of that name; false when there is none on screen.
	/// </summary>
	public static bool Press(string name) {
		// Enumerates the recorded buttons and stops at the first match. A button under an inactive
		// parent fails activeInHierarchy and is passed over, such as Leaderboards while Social is
		// hidden or Play once Intro is hidden.
		foreach (KeyValuePair<GameObject, Action> b in _buttons) {
			if (b.Key != null && b.Key.name == name && b.Key.activeInHierarchy) {
				// The action runs at once, outside any Host.Step, so anything that waits for
				// Start, Update or a pending destroy shows only after the next frame.
				b.Value();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs inside Host.LoadLevel, which holds back Awake and OnEnable until it returns. Fields
	/// assigned late here, such as exploder.manager at the very end, are therefore in place before
	/// any script wakes.
	/// </summary>
	public static void Build() {
		// Entries from an earlier build point at objects that LoadLevel has destroyed; without
		// clearing, Press could still find them by name.
		_buttons.Clear();

		// Prefabs
		DirectionalTile we = Tile("WE", Link(DIRECTION.WEST, DIRECTION.EAST));
		DirectionalTile ns = Tile("NS", Link(DIRECTION.NORTH, DIRECTION.SOUTH));
		DirectionalTile wn = Tile("WN", Link(DIRECTION.WEST, DIRECTION.NORTH));
		DirectionalTile ne = Tile("NE", Link(DIRECTION.NORTH, DIRECTION.EAST));
		DirectionalTile se = Tile("SE", Link(DIRECTION.SOUTH, DIRECTION.EAST));
		DirectionalTile sw = Tile("SW", Link(DIRECTION.SOUTH, DIRECTION.WEST));
		// Two crossing paths, north-south and west-east, so GetExitDirection always carries the
		// train straight across.
		DirectionalTile tile4 = Tile("Tile4", Link(DIRECTION.NORTH, DIRECTION.SOUTH), Link(DIRECTION.WEST, DIRECTION.EAST));

		GameObject stationObject = new GameObject("Station");
		DirectionalTile station = stationObject.AddComponent<DirectionalTile>();
		// The station has the same crossing links as Tile4, and adds SpecialTile and a Fireworks
		// child.
		station.links = new DirectionalLink[] { Link(DIRECTION.NORTH, DIRECTION.SOUTH), Link(DIRECTION.WEST, DIRECTION.EAST) };
		SpecialTile special = stationObject.AddComponent<SpecialTile>();
		special.grantsShuffle = true;
		special.extraPoints = 3;
		GameObject fireworks = Child("Fireworks", stationObject);
		fireworks.AddComponent<PlayParticlesOnEnter>().particles = fireworks.AddComponent<ParticleSystem>();
		// Host.Prefab removes only the components and children the object has at the moment of the
		// call, so it must come after the Fireworks child is built.
		Host.Prefab(stationObject);

		GameObject obstacleObject = new GameObject("Obstacle");
		DirectionalTile obstacle = obstacleObject.AddComponent<DirectionalTile>();
		// With no links, HasLink is false for every side and GetExitDirection throws for any
		// entry.
		obstacle.links = new DirectionalLink[0];
		Host.Prefab(obstacleObject);
		GameObject tree = Host.Prefab(new GameObject("Tree"));
		// Bare objects; the world manager copies Tree as its only decoration and Ground as its
		// only ground piece.
		GameObject ground = Host.Prefab(new GameObject("Ground"));

		GameObject flipper = new GameObject("Flipper");
		flipper.AddComponent<Animation>();
		Child("Old", flipper).AddComponent<MeshRenderer>().sharedMaterials = new Material[] { new Material("Old") };
		// Program.Face finds a selector's shown tile through the material whose name contains New.
		// The renderer's own copies are named New (Instance), which still matches.
		Child("New", flipper).AddComponent<MeshRenderer>().sharedMaterials = new Material[] { new Material("New") };
		Host.Prefab(flipper);

		GameObject locatorObject = new GameObject("Locator");
		OffscreenLocator locatorPrefab = locatorObject.AddComponent<OffscreenLocator>();
		locatorPrefab.icon = Child("Icon", locatorObject).AddComponent<SpriteRenderer>();
		locatorPrefab.arrow = Child("Arrow", locatorObject).AddComponent<SpriteRenderer>();
		locatorPrefab.toDisplay = new SpriteRenderer[] { locatorPrefab.icon, locatorPrefab.arrow };
		locatorPrefab.upperRightBounds = new Vector2(.95f, .95f);
		locatorPrefab.lowerLeftBounds = new Vector2(.05f, .05f);
		Host.Prefab(locatorObject);

		GameObject pointsObject = new GameObject("Points");
		SimplePointsEffect points = pointsObject.AddComponent<SimplePointsEffect>();
		points.text = Child("Text", pointsObject).AddComponent<TextMesh>();
		points.timeForEffect = 1;
		points.offset = new Vector3(0, 1, 0);
		Host.Prefab(pointsObject);

		// 1. Tiles
		TileManager manager = new GameObject("Tiles").AddComponent<TileManager>();

		// 2. Train
		GameObject train = new GameObject("Train");
		TileMover mover = train.AddComponent<TileMover>();
		mover.speed = 1;
		mover.minSpeed = .3f;
		train.AddComponent<Rotator>();
		AnimationBasedOnSpeed look = train.AddComponent<AnimationBasedOnSpeed>();
		look.animator = train.AddComponent<Animator>();
		look.audioToPitch = train.AddComponent<AudioSource>();
		look.objectSpeedBounds = new Vector2(0, 1);
		look.animationSpeedBounds = new Vector2(0, 1);
		look.pitchSpeedBounds = new Vector2(.8f, 1.2f);
		Exploder exploder = train.AddComponent<Exploder>();
		exploder.toExplode = Child("Body", train).AddComponent<Rigidbody>();
		exploder.upForce = 500;
		exploder.maxSideForce = 100;
		// exploder.manager is set in step 14, once the GameManager exists.
		exploder.mover = mover;

		// 3. Setup
		SetupManager setup = new GameObject("Setup").AddComponent<SetupManager>();
		setup.mover = mover;
		setup.manager = manager;
		setup.WETile = we;
		setup.NSTile = ns;
		setup.WNTile = wn;
		setup.NETile = ne;
		setup.SETile = se;
		setup.SWTile = sw;
		// These are the same seven tile prefabs that step 13 offers to the selectors.
		setup.Tile4 = tile4;

		// 4. World
		InifinteWorldManager world = new GameObject("World").AddComponent<InifinteWorldManager>();
		Decoration decoration = new Decoration();
		decoration.prefab = tree;
		decoration.weight = 1;
		world.decorations = new Decoration[] { decoration };
		world.groundPieces = new GameObject[] { ground };
		world.obstacles = new DirectionalTile[] { obstacle };
		world.manager = manager;
		// The world spawns chunks around the train's position, so new ground follows the train
		// wherever it drives.
		world.toSpawnAround = train;

		// 5. Camera Rig
		GameObject rig = new GameObject("Camera Rig");
		rig.transform.position = new Vector3(-4, 8, -4);
		rig.transform.rotation = Quaternion.Euler(45, 45, 0);
		OrthoSmoothFollow follow = rig.AddComponent<OrthoSmoothFollow>();
		follow.target = train.transform;
		// The rig starts at the same offset from the origin that follow keeps from the train. The
		// 45-degree pitch and yaw look down diagonally across the grid.
		follow.offset = new Vector3(-4, 8, -4);
		follow.pctOffsetAtMinSpeed = .5f;
		follow.maxSpeed = 1;
		OrthoSmoothFollowSettings followSettings = rig.AddComponent<OrthoSmoothFollowSettings>();
		OSFParams loop = new OSFParams();
		loop.name = "Loop";
		loop.offset = new Vector3(0, 14, 0);
		// GameManager gets the name Loop as loopCameraControl in step 14. This setting looks
		// straight down from 14 units above.
		loop.rotation = new Vector3(90, 0, 0);
		followSettings.paramoptions = new List<OSFParams> { loop };
		followSettings.shiftTime = 1;
		GameObject mainCamera = Child("Main Camera", rig);
		mainCamera.transform.localPosition = Vector3.zero;
		// With zero local position and identity rotation, the main camera looks exactly along the
		// rig.
		mainCamera.transform.localRotation = Quaternion.identity;
		Camera camera = mainCamera.AddComponent<Camera>();
		CameraShake shake = mainCamera.AddComponent<CameraShake>();
		shake.maxDistance = .3f;
		shake.damping = 1;
		TemporaryRetrack retrack = mainCamera.AddComponent<TemporaryRetrack>();
		retrack.pauseTime = 1;
		retrack.mySmoothFollow = follow;
		retrack.currentMover = mover;

		// 6. UI Camera and Scroller
		Camera uiCamera = new GameObject("UI Camera").AddComponent<Camera>();
		GameObject scrollerObject = new GameObject("Scroller");
		// Camera shows 10 units high on an 800 by 600 screen, so it is 10 * 800 / 600 = 40/3 units
		// wide. The collider matches that full view.
		scrollerObject.AddComponent<BoxCollider2D>().size = new Vector2(40f / 3, 10);
		Scroller scroller = scrollerObject.AddComponent<Scroller>();
		scroller.cameraToUse = uiCamera;
		scroller.speed = 60;
		scroller.cameraMover = follow;
		scroller.holdToReturn = 1;
		scroller.timeToReturn = 2;
		GameObject hint = Child("ScrollHint", scrollerObject);
		hint.AddComponent<SpriteRenderer>();
		SpriteFlashAlpha flash = hint.AddComponent<SpriteFlashAlpha>();
		flash.minAlpha = .2f;
		flash.maxAlpha = 1;
		flash.pingPongTime = .5f;
		// The hint starts inactive and is listed in toEnableOnScroll below.
		hint.SetActive(false);
		scroller.toEnableOnScroll = new GameObject[] { hint };

		// 7. Locators
		GameObject locators = new GameObject("Locators");
		LocatorManager locator = locators.AddComponent<LocatorManager>();
		locator.upperRight = Child("UpperRight", locators).transform;
		locator.upperRight.localPosition = new Vector3(4, 3, 0);
		locator.lowerLeft = Child("LowerLeft", locators).transform;
		locator.lowerLeft.localPosition = new Vector3(-4, -3, 0);
		locator.mainCamera = camera;
		locator.locatorPrefab = locatorPrefab;

		// 8. NextTile
		GameObject nextTile = new GameObject("NextTile");
		nextTile.AddComponent<ParticleSystem>();
		NextTileHighlighter highlighter = nextTile.AddComponent<NextTileHighlighter>();
		highlighter.mover = mover;
		highlighter.manager = manager;
		highlighter.blockedColor = Color.red;
		highlighter.defaultColor = Color.white;

		// 9. Effects
		GameObject effectsObject = new GameObject("Effects");
		EffectsManager effects = effectsObject.AddComponent<EffectsManager>();
		effects.cameraToShake = shake;
		effects.smokeParticles = Child("Smoke", effectsObject).AddComponent<ParticleSystem>();
		effects.maxSmokeParticles = 10;
		effects.pointsEffect = points;
		effects.pointsEffectsToSpawn = 3;
		effects.explosionEffect = Child("Explosion", effectsObject);
		effects.explosionSystems = new ParticleSystem[] { effects.explosionEffect.AddComponent<ParticleSystem>() };
		effects.particlesToEmit = new int[] { 30 };
		effects.explosionCameraShake = 2;

		// 10. Persistent
		GameObject persistent = new GameObject("Persistent");
		DontDestroyHighlander highlander = persistent.AddComponent<DontDestroyHighlander>();
		SoundManager sound = persistent.AddComponent<SoundManager>();
		// Sound and social start disabled. Host still sends them Awake but no OnEnable, Start or
		// Update until they are enabled. Both are listed in the highlander's toEnable.
		sound.enabled = false;
		string[] soundNames = { "Toot", "DoubleToot", "Fireworks", "sfd1", "sfd2", "Reroll", "Pop", "Crash" };
		sound.sounds = new SoundReference[soundNames.Length];
		for (int i = 0; i < soundNames.Length; i++) {
			sound.sounds[i] = new SoundReference();
			sound.sounds[i].name = soundNames[i];
			// Eight names, each paired with its own AudioSource on the persistent object.
			sound.sounds[i].audio = persistent.AddComponent<AudioSource>();
		}
		SocialManager social = persistent.AddComponent<SocialManager>();
		social.enabled = false;
		highlander.toEnable = new Behaviour[] { sound, social };

		// 11. Light
		DisableShadowsOnPlatforms shadows = new GameObject("Light").AddComponent<DisableShadowsOnPlatforms>();
		FeatureEnabled unknown = new FeatureEnabled();
		unknown.device = iPhoneGeneration.Unknown;
		unknown.isEnabled = false;
		// Host.Clear sets iPhone.generation to Unknown, so this single entry covers the default
		// device.
		shadows.shadowsEnabled = new FeatureEnabled[] { unknown };

		// 12. Canvas
		GameObject canvas = UI("Canvas", null);
		GameObject intro = UI("Intro", canvas);
		Text highScore = UI("HighScore", intro).AddComponent<Text>();
		Text highLoop = UI("HighLoop", intro).AddComponent<Text>();
		GameObject play = UI("Play", intro);
		RectTransformMover bob = play.AddComponent<RectTransformMover>();
		bob.maxOffset = 10;
		bob.totalTime = 1;
		bob.restTime = 2;
		bob.initialRestTime = 1;
		GameManager game = null;
		// The delegate captures the variable, not its current null value, so a click calls the
		// GameManager assigned in step 14.
		Button(play, delegate { game.StartGame(); });
		// The sounds live on the persistent object, which outlives this level's copy.
		Button(UI("SoundOn", intro), delegate { UnityEngine.Object.FindObjectOfType<SoundManager>().SetMute(true); });
		Button(UI("SoundOff", intro), delegate { UnityEngine.Object.FindObjectOfType<SoundManager>().SetMute(false); });

		GameObject inGame = UI("InGame", canvas);
		Text pointsText = UI("Points", inGame).AddComponent<Text>();
		GameObject reroll = UI("Reroll", inGame);
		RerollController rerollController = reroll.AddComponent<RerollController>();
		rerollController.text = UI("Count", reroll).AddComponent<Text>();
		rerollController.toEffect = reroll.AddComponent<RectTransformEffects>();
		RandomTileSelector[] selectors = new RandomTileSelector[3];
		for (int i = 0; i < 3; i++) {
			// The selectors are named Selector1 to Selector3, and all three share the flipper
			// prefab.
			selectors[i] = UI("Selector" + (i + 1), inGame).AddComponent<RandomTileSelector>();
			selectors[i].flipperPrefab = flipper;
		}
		rerollController.toReroll = selectors;

		GameObject gameOver = UI("GameOver", canvas);
		Text gameOverPoints = UI("Points", gameOver).AddComponent<Text>();
		GameObject newHighScore = UI("NewHighScore", gameOver);
		GameObject loopSection = UI("LoopSection", gameOver);
		Text loopPoints = UI("LoopPoints", loopSection).AddComponent<Text>();
		GameObject newBigLoop = UI("NewBigLoop", loopSection);
		GameObject socialSection = UI("Social", gameOver);
		// Hidden at start, so Press cannot reach Leaderboards or Achievements until the section is
		// activated.
		socialSection.SetActive(false);
		// SocialManager.instance is read when the button is clicked, not while the level is built.
		Button(UI("Leaderboards", socialSection), delegate { SocialManager.instance.ShowLeaderboards(); });
		Button(UI("Achievements", socialSection), delegate { SocialManager.instance.ShowAchievements(); });
		GameObject signIn = UI("SignIn", gameOver);
		SocialLoginButton login = signIn.AddComponent<SocialLoginButton>();
		login.manager = social;
		login.platformImage = signIn.AddComponent<Image>();
		login.iOSPlatformSprite = new Sprite("iOS");
		login.androidPlatformSprite = new Sprite("Android");
		// A method group bound to this build's SocialLoginButton.
		Button(signIn, login.Authenticate);
		GameObject loopEffect = UI("LoopEffect", canvas);

		// 13. Selectors
		SelectorManager selectorManager = new GameObject("Selectors").AddComponent<SelectorManager>();
		// Seven kinds; their order becomes the order of tileOptions.
		DirectionalTile[] kinds = { we, ns, wn, ne, se, sw, tile4 };
		selectorManager.tileOptions = new TileSelection[kinds.Length];
		for (int i = 0; i < kinds.Length; i++) {
			selectorManager.tileOptions[i] = new TileSelection();
			selectorManager.tileOptions[i].prefab = kinds[i];
			// Tile4 weighs 0.5 against 1 for each other kind.
			selectorManager.tileOptions[i].weight = kinds[i] == tile4 ? .5f : 1;
			// Each texture carries its prefab's name, such as NS, which is what Program.Face
			// prints when that texture is a selector's shown one.
			selectorManager.tileOptions[i].display = new Texture(kinds[i].name);
		}
		foreach (RandomTileSelector selector in selectors) {
			selector.manager = selectorManager;
		}
		selectorManager.selectors = selectors;
		selectorManager.mover = mover;
		selectorManager.manager = manager;

		// 14. Game
		game = new GameObject("Game").AddComponent<GameManager>();
		game.mover = mover;
		game.manager = manager;
		game.endGameOnStop = true;
		game.introScreen = intro;
		game.highScore = highScore;
		game.highLoop = highLoop;
		game.ingameScreens = new GameObject[] { inGame };
		game.gameOverScreen = gameOver;
		game.gameOverPoints = gameOverPoints;
		game.gameOverHighScore = newHighScore;
		game.gameOverLoopSection = loopSection;
		game.gameOverSocialSection = socialSection;
		game.gameOverLoopPoints = loopPoints;
		game.gameOverHighLoop = newBigLoop;
		game.cameraController = followSettings;
		// Matches the OSFParams named Loop in step 5.
		game.loopCameraControl = "Loop";
		game.loopEffectTime = 2;
		game.loopEffectObject = loopEffect;
		game.specialTile = station;
		game.minDistance = 3;
		game.maxDistance = 6;
		game.specialTilePoints = 10;
		game.specialTileIcon = new Sprite("Station");
		game.startTileIcon = new Sprite("Start");
		game.locator = locator;
		game.infiniteManager = world;
		game.pointsText = pointsText;
		game.placePoints = 1;
		game.crossPoints = 2;
		// These two links back to the game can only be set once it exists.
		selectorManager.gameManager = game;
		exploder.manager = game;
	}

	static DirectionalLink Link(DIRECTION a, DIRECTION b) {
		return new DirectionalLink(a, b);
	}

	/// <summary>
	/// Makes a prefab track tile with the given links and a Model child carrying a DropEffect, and
	/// returns its DirectionalTile.
	/// </summary>
	static DirectionalTile Tile(string name, params DirectionalLink[] links) {
		GameObject go = new GameObject(name);
		DirectionalTile tile = go.AddComponent<DirectionalTile>();
		tile.links = links;
		DropEffect drop = Child("Model", go).AddComponent<DropEffect>();
		drop.offset = new Vector3(0, 2, 0);
		drop.timeToDrop = .6f;
		drop.firstHit = .5f;
		drop.middlePeak = .75f;
		drop.middlePeakAmount = .1f;
		// Called after the Model child exists, so the child leaves the scene too.
		Host.Prefab(go);
		return tile;
	}

	static GameObject Child(string name, GameObject parent) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static GameObject UI(string name, GameObject parent) {
		// UI objects get a RectTransform; a null parent leaves the object at the root, as for
		// Canvas.
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static void Button(GameObject go, Action onClick) {
		// The indexer overwrites, so a second Button call on the same object replaces its action.
		_buttons[go] = onClick;
	}
}
