/*
 * Holds the Google Play Games sign-in as a singleton, signs in automatically unless the last
 * attempt failed, and maps game-side leaderboard and achievement names to platform IDs.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SocialManager : MonoBehaviour {
	private static SocialManager _instance;

	public delegate void LoginHandler(bool isLoggedIn);
	public event LoginHandler Login;

	public static SocialManager instance { 
		get { return _instance; } 
	}

	private Dictionary<string, string> leaderboardIDtoPlatformId = new Dictionary<string, string>() {
		{ "HighScore", "LEADERBOARD_ID_HIGHSCORE" },
		{ "BiggestLoop", "LEADERBOARD_ID_BIGGESTLOOP" },
	};

	private Dictionary<string, string> achievementIDtoPlatformId = new Dictionary<string, string>() {
		{ "MakeALoop", "ACHIEVEMENT_ID_MAKEALOOP" },
		{ "VisitAStation", "ACHIEVEMENT_ID_VISITASTATION" },
		{ "SameStationTwice", "ACHIEVEMENT_ID_SAMESTATIONTWICE" },
		{ "LotsofPoints", "ACHIEVEMENT_ID_LOTSOFPOINTS" },
		{ "BigLoop", "ACHIEVEMENT_ID_BIGLOOP" },
	};

	/// <summary>
	/// True except while an Authenticate call is waiting for its callback.
	/// </summary>
	private bool _hasLoginResult = true;

	void Start() {
		// A second SocialManager removes only its own component and keeps the first instance.
		if (_instance != null && _instance != this) {
			Destroy(this);
			return;
		}
		
		// Activate the Play Games platform only if no instance exists yet.
		if(PlayGamesPlatform.Instance == null) {
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.Activate();
		}
		
		_instance = this;
		
		// A stored 1 means the last sign-in failed, which turns auto sign-in off until a manual
		// SignIn succeeds.
		if(!PlayerPrefs.HasKey("DefaultLogin") || PlayerPrefs.GetInt("DefaultLogin") == 0) {
			SignIn();
		}
	}

	public bool IsLoggedIn() {
		return Social.localUser != null
				&& Social.localUser.authenticated;
	}

	public bool HasLoginResult() {
		return _hasLoginResult;
	}

	public void SignIn() {
		_hasLoginResult = false;

		Social.localUser.Authenticate(LoginResult);
	}

	/// <summary>
	/// Authentication callback: it notifies Login subscribers, then stores 0 or 1 in DefaultLogin
	/// depending on the result.
	/// </summary>
	void LoginResult(bool isLoggedIn) {
		_hasLoginResult = true;

		if(Login != null) {
			Login(isLoggedIn);
		}

		if(Social.localUser.authenticated) {
			PlayerPrefs.SetInt("DefaultLogin", 0);
		}
		else {
			PlayerPrefs.SetInt("DefaultLogin", 1);
		}
	}

	/// <summary>
	/// Does nothing while signed out. The score is truncated to a long, and an unknown scoreboard
	/// name throws on the dictionary lookup.
	/// </summary>
	public void LogScore(float score, string scoreboard) {
		if(!IsLoggedIn()) {
			return;
		}

	    long computedScore = (long)score;
		string platformId = leaderboardIDtoPlatformId[scoreboard];

		Debug.Log("POSTING SCORE: " + score + " TO ID: " + platformId);

		Social.ReportScore(computedScore, platformId, OnScoreSubmit);
	}



	void OnScoreSubmit(bool success) {

	}

	public void SubmitAchievement(string achievementId) {
		if(!IsLoggedIn()) {
			return;
		}

		string platformId = achievementIDtoPlatformId[achievementId];

		Debug.Log("REPORTING " + platformId + " AS COMPLETE");

		// Progress 100 reports the achievement as fully complete.
		Social.ReportProgress(platformId, 100, OnAchievementSubmitted);
	}

	void OnAchievementSubmitted(bool success) {

	}
	
	public void ShowLeaderboards() {
		Social.ShowLeaderboardUI();
	}

	public void ShowAchievements() {
		Social.ShowAchievementsUI();
	}
}
