using UnityEngine;

public class DisableShadowsOnPlatforms : MonoBehaviour {
	public FeatureEnabled[] shadowsEnabled;
	
	void Start() {
	}
}

/// <summary>
/// Pairs a device generation with whether the feature is on for it.
/// </summary>
[System.Serializable]
public class FeatureEnabled {
	public iPhoneGeneration device;
	public bool isEnabled;
}
