// Stand-in for the Google Play Games plugin (not the real plugin): the platform keeps its
// instance; signing in, scores and achievements go through the engine stand-in's Social.
using System;

namespace GooglePlayGames {
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform {
		static PlayGamesPlatform _instance;

		/// <summary>
		/// Null until InitializeInstance.
		/// </summary>
		public static PlayGamesPlatform Instance { get { return _instance; } }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
			_instance = new PlayGamesPlatform();
		}

		/// <summary>
		/// Makes this the platform that Social uses; the stand-in's Social is always its local player.
		/// </summary>
		public static PlayGamesPlatform Activate() {
			return _instance;
		}
	}
}

namespace GooglePlayGames.BasicApi {
	public struct PlayGamesClientConfiguration {
		public class Builder {
			public PlayGamesClientConfiguration Build() {
				return new PlayGamesClientConfiguration();
			}
		}
	}

	/// <summary>
	/// Loads and saves a slot of saved game state.
	/// </summary>
	public interface AppStateClient {
		void LoadState(int slot, OnStateLoadedListener listener);
		void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
	}

	/// <summary>
	/// Told when a slot has loaded.
	/// </summary>
	public interface OnStateLoadedListener {
	}
}

namespace GooglePlayGames.OurUtils {
	public static class Misc {
		public static T CheckNotNull<T>(T value) {
			if (value == null) throw new ArgumentNullException();
			return value;
		}
	}
}
