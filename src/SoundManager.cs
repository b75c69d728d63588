/*
 * Plays named sounds through a static singleton, caches each name's index in the sounds array, and
 * stores the mute choice in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SoundManager : MonoBehaviour {
	private static SoundManager _instance;

	public SoundReference[] sounds;

	Dictionary<string, int> soundRef = new Dictionary<string, int>();

	void Start() {
		// A second SoundManager destroys its whole GameObject.
		if(_instance != null) {
			Destroy(gameObject);
			return;
		}
		_instance = this;

		if(PlayerPrefs.HasKey("DefaultMute")) {
			// A stored 0 means sound is on.
			SetMute(PlayerPrefs.GetInt("DefaultMute") == 0);
		}
	}

	public void PlaySound(string name) {
		// On first use a name is looked up linearly and its first match is cached; names with no
		// match are never cached and log an error on every call.
		if(!soundRef.ContainsKey(name)) {
			for(int i = 0; i < sounds.Length; i++) {
				if(sounds[i].name == name){
					soundRef.Add(name, i);
					break;
				}
			}
		}

		if(soundRef.ContainsKey(name)) {
			sounds[soundRef[name]].audio.Play();
		}
		else {
			Debug.LogError("TRIED TO PLAY SOUND: " + name + " WHICH WE DONT HAVE A REFERENCE FOR!");
		}
	}

	public static void PlaySFX(string name) {
		if(_instance == null) {
			return;
		}

		_instance.PlaySound(name);
	}

	/// <summary>
	/// The argument is true for sound on, which stores 0; false mutes every source and stores 1.
	/// </summary>
	public void SetMute(bool makeSound) {
		PlayerPrefs.SetInt("DefaultMute", makeSound ? 0 : 1);
		foreach(SoundReference s in sounds) {
			s.audio.mute = !makeSound;
		}
	}

	public static bool IsMuted() {
		if(_instance == null) { return false; }
		// Reads the mute state of the first sound only, so sounds needs at least one entry.
		return _instance.sounds[0].audio.mute;
	}
}

[Serializable]
public class SoundReference {
	public string name;
	public AudioSource audio;
}
