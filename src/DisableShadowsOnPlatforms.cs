/*
 * At startup, sets the shadow distance to zero if the running iPhone generation is listed with
 * shadows disabled.
 */
using UnityEngine;

public class DisableShadowsOnPlatforms : MonoBehaviour {
	public FeatureEnabled[] shadowsEnabled;
	
	void Start() {
		foreach (FeatureEnabled f in shadowsEnabled) {
			if (f.device == iPhone.generation && !f.isEnabled) {
				QualitySettings.shadowDistance = 0;
			}
		}
	}
}

[System.Serializable]
public class FeatureEnabled {
	public iPhoneGeneration device;
	public bool isEnabled;
}
