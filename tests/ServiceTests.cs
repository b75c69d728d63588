/*
 * Tests the services around play: sign-in and its saved refusal, leaderboard and achievement
 * reports, named sounds and the saved mute, pooled point popups and particles, UI vertex and fill
 * effects, the train's facing, and per-device shadows. Each test starts from the cleared engine
 * that LevelTest gives and drives it frame by frame with Host.Step or Run. PlayerPrefs values set
 * before Play act as settings saved from an earlier session. Where an outcome is only printed,
 * Console captures it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class ServiceTests : LevelTest {

	/// <summary>
	/// Swaps standard output for a StringWriter while the action runs and returns what was written;
	/// the finally block restores the old writer even if the action throws, so later output still
	/// reaches the real console.
	/// </summary>
	static string Console(Action action) {
		TextWriter console = System.Console.Out;
		StringWriter captured = new StringWriter();
		System.Console.SetOut(captured);
		try {
			action();
		}
		finally {
			System.Console.SetOut(console);
		}
		return captured.ToString();
	}

	[Fact]
	public void SignInButtonSignsInOrShowsAgainOnRefusalAndViewsOpen() {
		// Starts with a saved DefaultLogin of 1; after the successful sign-in below, the test
		// expects it to be saved as 0.
		PlayerPrefs.SetInt("DefaultLogin", 1);
		Play();
		Run(4.5f);
		Assert.Null(Named("Social"));
		// With refusal on, pressing SignIn hides the button at once, and the refusal shows it
		// again on the next frame with the user still signed out.
		Social.refuseSignIn = true;
		Assert.True(Level.Press("SignIn"));
		Assert.Null(Named("SignIn"));
		Host.Step();
		Assert.NotNull(Named("SignIn"));
		Assert.False(Social.localUser.authenticated);
		Social.refuseSignIn = false;
		Level.Press("SignIn");
		Host.Step();
		Assert.Null(Named("SignIn"));
		Assert.True(Social.localUser.authenticated);
		Assert.Equal(0, PlayerPrefs.GetInt("DefaultLogin"));

		// A fresh engine and a closed ten-tile loop give something to report; Leaderboards and
		// Achievements print their contents, so the printed text is what gets checked.
		Host.Clear();
		Play();
		LayLoop();
		Host.Step();
		Assert.Contains("LEADERBOARD_ID_BIGGESTLOOP: 10", Console(() => Level.Press("Leaderboards")));
		Assert.Contains("ACHIEVEMENT_ID_MAKEALOOP: 100%", Console(() => Level.Press("Achievements")));
	}

	[Fact]
	public void SavedMuteAndRefusedSignInAreReadBackAtStartAndNothingIsReported() {
		// Both saved settings are read at start: mute is on, the user stays signed out, and
		// closing a loop then records no scores or achievements.
		PlayerPrefs.SetInt("DefaultMute", 1);
		PlayerPrefs.SetInt("DefaultLogin", 1);
		Play();
		Assert.True(SoundManager.IsMuted());
		Assert.False(Social.localUser.authenticated);
		LayLoop();
		Host.Step();
		Assert.Empty(Social.scores);
		Assert.Empty(Social.achievements);
	}

	[Fact]
	public void SoundsPlayByNameAndMuteIsKept() {
		Load();
		// A known name starts that clip; an unknown name only prints a message naming it.
		SoundManager.PlaySFX("Crash");
		Assert.True(Sound("Crash").isPlaying);
		Assert.Contains("TRIED TO PLAY SOUND: Nope", Console(() => SoundManager.PlaySFX("Nope")));
		// Muting mutes every source and saves DefaultMute as 1; unmuting saves 0.
		Level.Press("SoundOff");
		Assert.True(SoundManager.IsMuted());
		Assert.All(Object.FindObjectOfType<SoundManager>().sounds, s => Assert.True(s.audio.mute));
		Assert.Equal(1, PlayerPrefs.GetInt("DefaultMute"));
		Level.Press("SoundOn");
		Assert.False(SoundManager.IsMuted());
		Assert.Equal(0, PlayerPrefs.GetInt("DefaultMute"));
	}

	[Fact]
	public void PointPopupsComeFromAGrowingPoolAndFade() {
		Load();
		EffectsManager effects = EffectsManager.Instance;
		// Four gains in one frame each take a popup; finding still 4 after the fifth gain shows
		// that finished popups are reused, not added.
		for (int i = 1; i <= 4; i++) {
			effects.DoPointGainEffect(Vector3.zero, i);
		}
		SimplePointsEffect[] popups = Object.FindObjectsOfType<SimplePointsEffect>();
		Host.Step();
		Assert.Equal(new[] { "1", "2", "3", "4" }, popups.Select(p => p.text.text));
		// Half way through, a popup is about half faded and has risen 0.5; by 1.1 s every popup is
		// done and its text cleared.
		Run(.5f);
		Assert.InRange(popups[0].text.color.a, .4f, .6f);
		Assert.Equal(.5f, popups[0].text.transform.localPosition.y, 1);
		Run(.6f);
		Assert.All(popups, p => Assert.True(p.IsDone() && p.text.text == ""));
		effects.DoPointGainEffect(Vector3.zero, 5);
		Assert.Equal(4, Object.FindObjectsOfType<SimplePointsEffect>().Length);

		int smoke = effects.smokeParticles.particleCount;
		// Emitting for 0.5 adds 5 smoke particles at the given point, and one explosion adds 30.
		effects.EmitSmokeParticles(new Vector3(1, 2, 3), .5f);
		Assert.Equal(smoke + 5, effects.smokeParticles.particleCount);
		Assert.Equal(new Vector3(1, 2, 3), effects.smokeParticles.transform.position);
		effects.DoExplosion(new Vector3(2, 2, 2));
		Assert.Equal(30, effects.explosionSystems[0].particleCount);
		Assert.Equal(new Vector3(2, 2, 2), effects.explosionEffect.transform.position);
	}

	[Fact]
	public void UiEffectsColourFillAndBob() {
		Load();
		Gradient gradient = new GameObject("Gradient").AddComponent<Gradient>();
		List<UIVertex> vertices = new[] { 0f, 10f, 5f }.Select(y => new UIVertex { position = new Vector3(0, y, 0) }).ToList();
		// Red follows each vertex's height between the lowest and highest: y 5 lies halfway from 0
		// to 10 and gives 127. An empty list must not throw.
		gradient.ModifyVertices(vertices);
		Assert.Equal(new byte[] { 0, 255, 127 }, vertices.Select(v => v.color.r));
		gradient.ModifyVertices(new List<UIVertex>());

		// The Play button rests for the first 0.9 s and has risen above 5 by 1.25 s.
		RectTransform play = (RectTransform)Named("Play").transform;
		Run(.9f);
		Assert.Equal(0, play.anchoredPosition.y);
		Run(.35f);
		Assert.True(play.anchoredPosition.y > 5);

		RectTransform resting = new GameObject("Resting", typeof(RectTransform)).GetComponent<RectTransform>();
		resting.anchoredPosition = new Vector2(5, 5);
		// A mover still in its initial rest, once deactivated, leaves the position it was given
		// unchanged.
		resting.gameObject.AddComponent<RectTransformMover>().initialRestTime = 1;
		Host.Step();
		resting.gameObject.SetActive(false);
		Assert.Equal(new Vector2(5, 5), resting.anchoredPosition);

		// With delay 1 and two seconds to fill completely, a target of 0.5 stays 0 until 1 s, is
		// between 0.2 and 0.3 at 1.5 s, and is exactly 0.5 by 2.5 s.
		FillChart chart = new GameObject("Chart").AddComponent<FillChart>();
		chart.fillImage = chart.gameObject.AddComponent<Image>();
		chart.timeToFillFull = 2;
		chart.delay = 1;
		chart.SetPercentage(.5f);
		Run(.9f);
		Assert.Equal(0, chart.fillImage.fillAmount);
		Run(.6f);
		Assert.InRange(chart.fillImage.fillAmount, .2f, .3f);
		Run(1);
		Assert.Equal(.5f, chart.fillImage.fillAmount);
	}

	[Fact]
	public void TrainFacesItsMotionAndAnimatesWithSpeed() {
		Play();
		Lay(WN);
		Run(1.5f);
		Transform t = train.transform;
		// On the straight the yaw reads 0, with animator speed 1 and pitch 1.2; after the WN turn
		// it reads 270.
		Assert.Equal(0, t.localEulerAngles.y, 1);
		Assert.Equal(1, t.GetComponent<Animator>().speed, 2);
		Assert.Equal(1.2f, t.GetComponent<AudioSource>().pitch, 2);
		Run(4);
		Assert.Equal(270, t.localEulerAngles.y, 0);
	}

	[Fact]
	public void ShadowsTurnOffOnlyForAListedDisabledDevice() {
		Load();
		// Shadow distance reads 0 after Load. Each device gets a fresh engine; neither tried is
		// the one listed as disabled, so both get 150.
		Assert.Equal(0, QualitySettings.shadowDistance);

		foreach (iPhoneGeneration device in new[] { iPhoneGeneration.iPhone5, iPhoneGeneration.iPhone4S }) {
			Host.Clear();
			iPhone.generation = device;
			DisableShadowsOnPlatforms shadows = new GameObject("Light").AddComponent<DisableShadowsOnPlatforms>();
			shadows.shadowsEnabled = new[] { new FeatureEnabled { device = iPhoneGeneration.iPhone5, isEnabled = true }, new FeatureEnabled { device = iPhoneGeneration.iPhone4, isEnabled = false } };
			Host.Step();
			Assert.Equal(150, QualitySettings.shadowDistance);
		}
	}
}
