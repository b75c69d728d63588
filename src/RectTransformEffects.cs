/*
 * Runs spin and wiggle effects on a UI element by counting down timers in Update. When each timer
 * ends, the rotation or position captured in Start is restored, and both effects can run at the
 * same time.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class RectTransformEffects : MonoBehaviour {
	private RectTransform _rt;
	
	private Vector2 _defaultPos;
	private Quaternion _defaultRotation;
	
	private float _spinTime, _spinSpeed;
	
	private float _wiggleTime, _wiggleTimeTotal;
	private Vector2 _wiggleOffset;
	
	void Start () {
		_rt = GetComponent<RectTransform>();
		_defaultPos = _rt.anchoredPosition;
		_defaultRotation = _rt.localRotation;
	}
	
	public void Spin(float seconds, float speed) {
		_spinSpeed = speed;
		_spinTime = seconds;
	}
	
	/// <summary>
	/// The duration is 360/speed seconds per turn, so 2 rotations at 720 degrees per second last 1
	/// second; passing an int first argument selects this overload.
	/// </summary>
	public void Spin(int rotations, float speed) {
		_spinTime = 360f/speed*rotations;
		_spinSpeed = speed;
	}
	
	public void Wiggle(Vector2 offset, float time) {
		_wiggleOffset = offset;
		_wiggleTimeTotal = time;
		_wiggleTime = time;
	}
	
	void Update () {
		
		if (_spinTime > 0) {
			_spinTime -= Time.deltaTime;
			if ( _spinTime <= 0) {
				_rt.localRotation = _defaultRotation;
			}
			else {
				_rt.Rotate(Vector3.forward, _spinSpeed*Time.deltaTime);
			}
		}
		
		if (_wiggleTime > 0) {
			_wiggleTime -= Time.deltaTime;
			if (_wiggleTime <= 0) {
				_rt.anchoredPosition = _defaultPos;
			}
			else {
				// Traces one full sine cycle over the wiggle, so the element starts and ends at
				// its default position.
				_rt.anchoredPosition = _defaultPos + _wiggleOffset*Mathf.Sin(2*Mathf.PI*(_wiggleTime/_wiggleTimeTotal));
			}
		}
		
	}
}
