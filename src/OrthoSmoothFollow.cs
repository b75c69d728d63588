/*
 * Eases toward the target plus an offset that grows with the target's measured speed.
 */
using UnityEngine;

public class OrthoSmoothFollow : MonoBehaviour
{
	public Transform target;
	public Vector3 offset;
	public float smoothTime = 0.3f;

	private Vector3 _velocity = Vector3.zero;
	private Vector3 _lastPos = Vector3.zero;

	public float pctOffsetAtMinSpeed;

	public float maxSpeed;
	public float minSpeed;

	void Start()
	{
		_lastPos = target.position;
	}

	void Update()
	{
		// A frame with no time passed (paused) counts as standing still.
		float speed = Time.deltaTime > 0 ? ((target.position - _lastPos).magnitude / Time.deltaTime) : 0f;
		// Lerp clamps its factor, so speeds beyond either bound use its end value; with speeds 0
		// to 10, pctOffsetAtMinSpeed 0.5 and speed 5, the offset scales by 0.75.
		Vector3 targetOffset = offset * Mathf.Lerp (pctOffsetAtMinSpeed, 1f, ((speed - minSpeed) / (maxSpeed - minSpeed)));
		
		Vector3 targetPos = (target.position + targetOffset);
		transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref _velocity, smoothTime);

		_lastPos = target.position;
	}

}
