// Stand-in for the Unity engine's static services (not the real engine): time, input, saved
// settings, levels, the log, the device, and Social with a local player instead of a sign-in service.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public enum KeyCode {
		Backspace = 8,
		Space = 32
	}

	public enum TouchPhase {
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// Reads what the host set for this frame.
	/// </summary>
	public static class Input {
		public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return Host.keysDown.Contains(key); }
		public static int touchCount { get { return Host.touches.Count; } }
		public static Touch[] touches { get { return Host.touches.ToArray(); } }
		public static Touch GetTouch(int index) { return Host.touches[index]; }
	}

	/// <summary>
	/// Kept for the life of the process.
	/// </summary>
	public static class PlayerPrefs {
		internal static readonly Dictionary<string, int> _values = new Dictionary<string, int>();

		public static bool HasKey(string key) { return _values.ContainsKey(key); }

		public static int GetInt(string key) {
			int value;
			return _values.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value) { _values[key] = value; }
	}

	public static class Application {
		public static int targetFrameRate;
		public static int loadedLevel { get; internal set; }

		/// <summary>
		/// Loads at the end of the frame.
		/// </summary>
		public static void LoadLevel(int index) {
			Host.RequestLevel(index);
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogError(object message) {
			Console.WriteLine("ERROR: " + message);
		}
	}

	public class UnityException : Exception {
		public UnityException() {
		}
	}

	public enum iPhoneGeneration {
		Unknown,
		iPhone4,
		iPhone4S,
		iPhone5
	}

	/// <summary>
	/// The device generation is Unknown unless the host sets it.
	/// </summary>
	public static class iPhone {
		public static iPhoneGeneration generation = iPhoneGeneration.Unknown;
	}

	public static class QualitySettings {
		public static float shadowDistance = 150;
	}

	/// <summary>
	/// A local player that signs in when asked, unless refuseSignIn is set; the answer comes on the
	/// next frame.
	/// </summary>
	public class LocalUser {
		bool _authenticated;

		public bool authenticated { get { return _authenticated; } }

		public void Authenticate(Action<bool> callback) {
			bool refused = Social.refuseSignIn;
			Host.AnswerLater(delegate {
				_authenticated = !refused;
				callback(_authenticated);
			});
		}
	}

	/// <summary>
	/// Keeps the best score of each leaderboard and the progress of each achievement; its views
	/// print them through Debug.Log.
	/// </summary>
	public static class Social {
		public static bool refuseSignIn;
		public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		static LocalUser _localUser = new LocalUser();

		public static LocalUser localUser { get { return _localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback) {
			long best;
			if (!scores.TryGetValue(board, out best) || score > best) scores[board] = score;
			callback(true);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			achievements[achievementID] = progress;
			callback(true);
		}

		public static void ShowLeaderboardUI() {
			Debug.Log("LEADERBOARDS");
			foreach (KeyValuePair<string, long> s in scores) {
				Debug.Log(s.Key + ": " + s.Value);
			}
		}

		public static void ShowAchievementsUI() {
			Debug.Log("ACHIEVEMENTS");
			foreach (KeyValuePair<string, double> a in achievements) {
				Debug.Log(a.Key + ": " + a.Value + "%");
			}
		}

		internal static void Reset() {
			refuseSignIn = false;
			scores.Clear();
			achievements.Clear();
			_localUser = new LocalUser();
		}
	}
}
