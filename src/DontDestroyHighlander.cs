/*
 * Keeps the first instance alive across scene loads and turns on its listed behaviours; any later
 * copy destroys its own GameObject.
 */
using UnityEngine;

public class DontDestroyHighlander : MonoBehaviour {
	private static DontDestroyHighlander _instance;
	public Behaviour[] toEnable;

	void Start () {
		if ( _instance == null) {
			DontDestroyOnLoad(gameObject);
			_instance = this;
			foreach (Behaviour b in toEnable) {
				b.enabled = true;
			}
		}
		else {
			Destroy(gameObject);
		}
	}
}
