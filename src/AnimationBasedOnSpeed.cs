/*
 * Measures how fast this object moved since the previous frame and maps that speed onto an
 * optional Animator's playback speed and an optional AudioSource's pitch. Start seeds the previous
 * position, so the first Update measures real movement.
 */
using UnityEngine;

public class AnimationBasedOnSpeed : MonoBehaviour 
{
	public Animator animator;
	public AudioSource audioToPitch;
	public Vector2 objectSpeedBounds;
	public Vector2 animationSpeedBounds;
	public Vector2 pitchSpeedBounds;
	private Vector3 _lastPos;
	
	private void Start()
	{
		_lastPos = transform.position;
	}

	private void Update()
	{
		float speed = Vector3.Distance(_lastPos, transform.position) / Time.deltaTime;

		if(animator != null)
		{
			// Mathf.Lerp clamps t to 0..1, so speeds outside objectSpeedBounds give the end
			// values; for example, bounds (0,10) and a speed of 5 give the midpoint of
			// animationSpeedBounds.
			animator.speed = Mathf.Lerp(animationSpeedBounds.x, animationSpeedBounds.y, (speed - objectSpeedBounds.x) / (objectSpeedBounds.y - objectSpeedBounds.x));
		}

		if(audioToPitch != null)
		{
			audioToPitch.pitch = Mathf.Lerp(pitchSpeedBounds.x, pitchSpeedBounds.y, (speed - objectSpeedBounds.x) / (objectSpeedBounds.y - objectSpeedBounds.x));
		}

		_lastPos = transform.position;
	}
}
