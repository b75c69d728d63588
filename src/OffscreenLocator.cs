/*
 * Shows an edge-of-screen marker for a tracked object. SetTrackingDetails supplies the camera,
 * target and icon. Each Update projects the target into viewport space; when it falls outside
 * 0..1, the marker is placed between the lowerLeft and upperRight anchors, the arrow turns toward
 * it and the sprites are shown. Clicking the marker asks the camera's TemporaryRetrack, if
 * present, to look at the target.
 */
using UnityEngine;

public class OffscreenLocator : MonoBehaviour 
{
	public SpriteRenderer icon;
	public SpriteRenderer arrow;
	public SpriteRenderer[] toDisplay;
	public Camera cameraToUse;
	public Transform upperRight;
	public Transform lowerLeft;
    public Vector2 upperRightBounds;
    public Vector2 lowerLeftBounds;
	public Vector3 positionOffset;
    public bool showDebug;

	private GameObject _arrowObj;
	public GameObject _tracking;

	private void Start()
	{
		_arrowObj = arrow.gameObject;
	}

	public void SetTrackingDetails(Camera c, GameObject toTrack, Sprite objIcon)
	{
		icon.sprite = objIcon;
		_tracking = toTrack;
		cameraToUse = c;
	}
	
	private void Update()
	{
		// Without a target or a camera, every displayed sprite is hidden.
		if(_tracking == null || cameraToUse == null)
		{
			foreach(SpriteRenderer s in toDisplay)
			{
				s.enabled = false;
			}
			return;
		}

        Vector3 pos = cameraToUse.WorldToViewportPoint(_tracking.transform.position + positionOffset);
        if(pos.x > 1 || pos.x < 0 || pos.y > 1 || pos.y < 0)
		{
            if (showDebug)
            {
                Debug.Log(pos);
            }
            // A negative z means the target is behind the camera, where the projected x and y come
            // out mirrored, so both are flipped.
            if (pos.z < 0)
            {
                if (showDebug)
                {
                    Debug.Log("PRE-CHANGE: " + pos);
                }
                pos.Set(pos.x * -1, pos.y * -1, pos.z);
                if (showDebug)
                {
                    Debug.Log("POST-CHANGE: " + pos);
                }
            }

            // Each viewport value is clamped to the bounds before lerping; for example, x 1.4 with
            // upperRightBounds.x 0.95 places the marker 95% of the way from lowerLeft to
            // upperRight.
            transform.localPosition = new Vector3(
                Mathf.Lerp(lowerLeft.localPosition.x, upperRight.localPosition.x, Mathf.Max(Mathf.Min(pos.x, upperRightBounds.x), lowerLeftBounds.x)),
                Mathf.Lerp(lowerLeft.localPosition.y, upperRight.localPosition.y, Mathf.Max(Mathf.Min(pos.y, upperRightBounds.y), lowerLeftBounds.y)),
				0);
            // The arrow's angle comes from the marker's own local position, so it points outward
            // from the parent's origin.
            _arrowObj.transform.localEulerAngles = Vector3.forward * (Mathf.Atan2(transform.localPosition.y, transform.localPosition.x)*Mathf.Rad2Deg);
			foreach(SpriteRenderer s in toDisplay)
            {
                s.enabled = true;
            }
		}
		else if(icon.enabled)
		{
			// Hiding runs only while the icon is currently shown.
			foreach(SpriteRenderer s in toDisplay)
			{
				s.enabled = false;
			}
		}
	}

	private void OnMouseDown()
	{
		if(cameraToUse.GetComponent<TemporaryRetrack>() != null)
		{
			cameraToUse.GetComponent<TemporaryRetrack>().LookAt(_tracking.transform);
		}
	}
}
