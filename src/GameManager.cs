/*
 * Runs one play session of a track-building game. Start slows the mover to a crawl behind the
 * intro screen and spawns the first special tile. StartGame then restores the mover's speed and
 * shows the in-game UI. Each frame, Update watches the mover's tile to award crossing points and
 * trigger special tiles, and it spawns a new special tile whenever the score passes a multiple of
 * specialTilePoints. It ends the game on a closed loop, on an unlinked tile ahead, or, if
 * endGameOnStop is set, when the mover stops; records persist in PlayerPrefs and are reported
 * through the SocialManager singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
	public TileMover mover;
	public TileManager manager;
	public bool endGameOnStop;

	// UI Page stuff
	public GameObject introScreen;
	public Text highScore;
	public Text highLoop;

	public GameObject[] ingameScreens;

	public GameObject gameOverScreen;
	public Text gameOverPoints;
	public GameObject gameOverHighScore;
	public GameObject gameOverLoopSection;
	public GameObject gameOverSocialSection;
	public Text gameOverLoopPoints;
	public GameObject gameOverHighLoop;

	public OrthoSmoothFollowSettings cameraController;
	public string loopCameraControl;
	// End UI

	public float loopEffectTime = 3f;
	public GameObject loopEffectObject;

	// Special tile stuff
	public DirectionalTile specialTile;
	public int minDistance;
	public int maxDistance;
	public int specialTilePoints;

	public Sprite specialTileIcon;
	public Sprite startTileIcon;

	public LocatorManager locator;
	// End special tile stuff

	public InifinteWorldManager infiniteManager;

	public Text pointsText;

	public int placePoints;
	public int crossPoints;

	public int bigloopthreshold = 100;
	public int highscorethreshold = 288;

	/// <summary>
	/// Set only once no finger is touching after game over, so a touch still held when the game
	/// ends cannot restart it at once.
	/// </summary>
	private bool _readyToRestart;
	/// <summary>
	/// The mover's real speed, saved by Start while the mover crawls at 0.001 during the intro
	/// screen.
	/// </summary>
	private float _moverSpeed;

	private int _currentPoints;
	private bool _gameOver;
	private bool _gameStarted;

	private DirectionalTile _currentTile;
	/// <summary>
	/// Every tile the mover has entered; entering one of them again counts as a crossing.
	/// </summary>
	private List<DirectionalTile> _tilesSeen;
	/// <summary>
	/// Score at the end of the previous frame, used in Update to detect when the score passes a
	/// multiple of specialTilePoints.
	/// </summary>
	private int _lastPoints;

	void Start() {
		loopEffectObject.SetActive(false);

		_gameStarted = false;
		_readyToRestart = false;

		// Seed both stored records on first run so the intro screen and the game-over comparisons
		// read a stored value.
		if(!PlayerPrefs.HasKey("HighScore")) {
			PlayerPrefs.SetInt("HighScore", 0);
		}

		if(!PlayerPrefs.HasKey("LoopScore")) {
			PlayerPrefs.SetInt("LoopScore", 0);
		}

		_tilesSeen = new List<DirectionalTile>();

		_moverSpeed = mover.speed;
		mover.speed = 0.001f;

		foreach(GameObject g in ingameScreens) {
			g.SetActive(false);
		}
		gameOverScreen.SetActive(false);

		_gameOver = false;
		highScore.text = "HIGH SCORE: " + PlayerPrefs.GetInt("HighScore");
		highLoop.text = "BIGGEST LOOP: " + PlayerPrefs.GetInt("LoopScore");
		GenerateNewSpecialTile();
	}

	/// <summary>
	/// Expects Start to have run first, because it restores the speed Start saved. It resets the
	/// score to zero and adds a start-icon tracker on the mover's current tile.
	/// </summary>
	public void StartGame() {
		mover.speed = _moverSpeed;

		foreach(GameObject g in ingameScreens) {
			g.SetActive(true);
		}
		introScreen.SetActive(false);
		_currentPoints = 0;
		UpdatePointsText();

		_gameStarted = true;
		_gameOver = false;

		locator.AddNewTracker(mover.CurrentTile.gameObject, startTileIcon);
	}

	void Update() {
		// Backspace clears both stored records at any time, even before the game has started.
		if(Input.GetKeyDown(KeyCode.Backspace)) {
			PlayerPrefs.SetInt("HighScore", 0);
			PlayerPrefs.SetInt("LoopScore", 0);
		}

		if(!_gameStarted) {
			return;
		}

		if(_gameOver) {
			// A restart by touch needs all fingers lifted at least once after game over. Space
			// restarts at once by reloading the current scene.
			if(Input.touchCount <= 0) {
				_readyToRestart = true;
			}
			if(Input.GetKey(KeyCode.Space)
			   || (_readyToRestart && Input.touchCount > 0)) {
				Application.LoadLevel(Application.loadedLevel);
			}
			return;
		}

		// First frame of play: adopt the mover's tile without scoring it or adding it to
		// _tilesSeen.
		if(_currentTile == null) {
			_currentTile = mover.CurrentTile;
		}

		if(_currentTile != mover.CurrentTile) {
			// A tile already in _tilesSeen means the track crosses itself here, so crossPoints are
			// awarded; a tile seen for the first time is only recorded.
			if(_tilesSeen.IndexOf(mover.CurrentTile) != -1) {
				_currentPoints += crossPoints;

				SoundManager.PlaySFX("DoubleToot");
				EffectsManager.Instance.DoPointGainEffect(mover.CurrentTile.transform.position, crossPoints);
			}
			else {
				_tilesSeen.Add(mover.CurrentTile);
			}
			_currentTile = mover.CurrentTile;

			if(_currentTile.GetComponent<SpecialTile>() != null) {
				_currentTile.GetComponent<SpecialTile>().PlayerEntered(this);

				// A special tile linked on all four sides can take no more track, so its
				// off-screen tracker is removed.
				if(_currentTile.HasLink(DIRECTION.NORTH) && _currentTile.HasLink(DIRECTION.SOUTH) && _currentTile.HasLink(DIRECTION.WEST) && _currentTile.HasLink(DIRECTION.EAST)) {
					locator.RemoveTrackerFor(_currentTile.gameObject);
				}
			}

			UpdatePointsText();
		}

		// Detects the score crossing a multiple of specialTilePoints, which must be non-zero. For
		// example, with 50, going from 48 to 53 compares remainder 48 with remainder 3, and 48 > 3
		// spawns a tile.
		if(_lastPoints % specialTilePoints > _currentPoints % specialTilePoints) {
			GenerateNewSpecialTile();
		}

		_lastPoints = _currentPoints;

		// A linked tile ahead combined with a null LastFullTile counts as a closed loop. Both
		// records are updated if beaten, and the game-over screen shows the loop length.
		if(mover.CurrentTile.NextTile(mover.ExitDirection) != null && manager.LastFullTile(mover.CurrentTile, mover.ExitDirection) == null) {
			int loopLength = manager.LoopLength(mover.CurrentTile, mover.ExitDirection);

			bool bigloop = loopLength > PlayerPrefs.GetInt("LoopScore");
			bool highscore = _currentPoints > PlayerPrefs.GetInt("HighScore");

			if(bigloop) {
				PlayerPrefs.SetInt("LoopScore", loopLength);
			}

			if(highscore) {
				PlayerPrefs.SetInt("HighScore", _currentPoints);
			}

			// The screen check limits the game-over work to one run if more than one end condition
			// fires in the same frame; on later frames Update returns early because _gameOver is
			// set.
			if(!gameOverScreen.activeSelf) {
				_gameOver = true;

				foreach(GameObject g in ingameScreens) {
					g.SetActive(false);
				}

				_readyToRestart = false;
				gameOverScreen.SetActive(true);
				gameOverPoints.text = _currentPoints.ToString();
				gameOverHighScore.SetActive(highscore);

				gameOverLoopSection.SetActive(true);
				gameOverLoopPoints.text = loopLength.ToString();
				gameOverHighLoop.SetActive(bigloop);

				cameraController.SetNewParameters(loopCameraControl);

				if(loopLength >= bigloopthreshold) {
					SocialManager.instance.SubmitAchievement("BigLoop");
				}

				SocialManager.instance.SubmitAchievement("MakeALoop");

				if(_currentPoints >= highscorethreshold) {
					SocialManager.instance.SubmitAchievement("LotsofPoints");
				}

				if(SocialManager.instance.IsLoggedIn()) {
					gameOverSocialSection.SetActive(true);
				}

				SocialManager.instance.LogScore(_currentPoints, "HighScore");
				SocialManager.instance.LogScore(loopLength, "BiggestLoop");

				SoundManager.PlaySFX("Fireworks");
				SoundManager.PlaySFX("DoubleToot");

				StartCoroutine(PlayLoopEffect());
			}
		}
		// No linked tile ahead, but the manager holds a tile in that cell: the game ends without a
		// loop, so the loop section is hidden and only the score is recorded.
		if(mover.CurrentTile.NextTile(mover.ExitDirection) == null && manager.HasTile(mover.CurrentTile, mover.ExitDirection)) {
			bool highscore = _currentPoints > PlayerPrefs.GetInt("HighScore");

			if(highscore) {
				PlayerPrefs.SetInt("HighScore", _currentPoints);
			}

			if(!gameOverScreen.activeSelf) {
				_gameOver = true;

				gameOverLoopSection.SetActive(false);

				foreach(GameObject g in ingameScreens) {
					g.SetActive(false);
				}

				_readyToRestart = false;
				gameOverScreen.SetActive(true);
				gameOverPoints.text = _currentPoints.ToString();
				gameOverHighScore.SetActive(highscore);

				if(_currentPoints >= highscorethreshold) {
					SocialManager.instance.SubmitAchievement("LotsofPoints");
				}

				SocialManager.instance.LogScore(_currentPoints, "HighScore");

				if(SocialManager.instance.IsLoggedIn()) {
					gameOverSocialSection.SetActive(true);
				}
			}
		}

		// Optional end when the mover stops; it handles the score the same way as the blocked-tile
		// case.
		if(endGameOnStop && mover.IsStopped) {
			bool highscore = _currentPoints > PlayerPrefs.GetInt("HighScore");

			if(highscore) {
				PlayerPrefs.SetInt("HighScore", _currentPoints);
			}

			if(!gameOverScreen.activeSelf) {
				_gameOver = true;

				gameOverLoopSection.SetActive(false);

				foreach(GameObject g in ingameScreens) {
					g.SetActive(false);
				}

				_readyToRestart = false;
				gameOverScreen.SetActive(true);
				gameOverPoints.text = _currentPoints.ToString();
				gameOverHighScore.SetActive(highscore);

				if(_currentPoints >= highscorethreshold) {
					SocialManager.instance.SubmitAchievement("LotsofPoints");
				}

				SocialManager.instance.LogScore(_currentPoints, "HighScore");

				if(SocialManager.instance.IsLoggedIn()) {
					gameOverSocialSection.SetActive(true);
				}
			}
		}
	}

	public void AddTile() {
		GivePoints(placePoints);
	}

	public void GivePoints(int points) {
		_currentPoints += points;
		UpdatePointsText();
	}

	private void UpdatePointsText() {
		pointsText.text = string.Empty + _currentPoints;
	}

	/// <summary>
	/// Each axis offset is drawn from 0 to maxDistance - 1; values below minDistance are shifted
	/// negative by maxDistance. With min 3 and max 10, rolls 0–2 become -10 to -8, and 3–9 stay as
	/// they are.
	/// </summary>
	private void GenerateNewSpecialTile() {
		DirectionalTile newTile = Instantiate(specialTile) as DirectionalTile;

		bool generated = false;
		// Retries offsets until manager.HasTile reports the target cell empty. The mover's
		// position is first rounded to the integer grid.
		while(!generated) {
			int xComponent = Random.Range(0, maxDistance);
			if(xComponent < minDistance) {
				xComponent -= maxDistance;
			}
			int zComponent = Random.Range(0, maxDistance);
			if(zComponent < minDistance) {
				zComponent -= maxDistance;
			}

			int actualX = Mathf.RoundToInt(mover.transform.position.x);
			int actualZ = Mathf.RoundToInt(mover.transform.position.z);
			if(!manager.HasTile(actualX + xComponent, actualZ + zComponent)) {
				newTile.transform.position = new Vector3(actualX + xComponent, 0, actualZ + zComponent);
				generated = true;

				manager.AddTile(actualX + xComponent, actualZ + zComponent, newTile);
				locator.AddNewTracker(newTile.gameObject, specialTileIcon);
				infiniteManager.ClearDecorationsAround(actualX + xComponent, actualZ + zComponent);
			}
		}

		SoundManager.PlaySFX("Toot");
	}

	/// <summary>
	/// Coroutine started on a loop game over; it shows the effect object for loopEffectTime seconds
	/// and then hides it.
	/// </summary>
	IEnumerator PlayLoopEffect() {
		loopEffectObject.SetActive(true);
		yield return new WaitForSeconds(loopEffectTime);
		loopEffectObject.SetActive(false);
	}

	public bool GameOver {
		get {
			return _gameOver;
		}
	}
}
