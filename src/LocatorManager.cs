/*
 * Keeps one off-screen locator per tracked object, keyed by that object, so a tracker can later be
 * found and destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocatorManager : MonoBehaviour {
	public Transform upperRight;
	public Transform lowerLeft;

	public Camera mainCamera;
	public OffscreenLocator locatorPrefab;

	Dictionary<GameObject, OffscreenLocator> _trackersTracking = new Dictionary<GameObject, OffscreenLocator>();

	public void AddNewTracker(GameObject gO, Sprite preview) {
		OffscreenLocator loc = Instantiate(locatorPrefab) as OffscreenLocator;
		loc.transform.parent = transform;

		loc.lowerLeft = lowerLeft;
		loc.upperRight = upperRight;
		loc.SetTrackingDetails(mainCamera, gO, preview);

		// Dictionary.Add throws if this object already has a tracker.
		_trackersTracking.Add(gO, loc);
	}

	/// <summary>
	/// Does nothing for objects that have no tracker.
	/// </summary>
	public void RemoveTrackerFor(GameObject gO) {
		if(_trackersTracking.ContainsKey(gO)) {
			Destroy(_trackersTracking[gO].gameObject);
			_trackersTracking.Remove(gO);
		}
	}
}
