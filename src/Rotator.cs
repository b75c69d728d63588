/*
 * Turns the object about the vertical axis to face its direction of travel, which it works out
 * from the change in position since the last frame it moved.
 */
using UnityEngine;

public class Rotator : MonoBehaviour 
{
	private Vector3 _lastPos;
	
	private void Start()
	{
		_lastPos = transform.position;
	}
	
	private void Update()
	{
		// While the object is stationary, the previous heading is kept.
		if(_lastPos == transform.position)
		{
			return;
		}

		transform.localEulerAngles = Vector3.up * Mathf.Rad2Deg * Mathf.Atan2((_lastPos - transform.position).z, -(_lastPos - transform.position).x);

		_lastPos = transform.position;
	}
}
