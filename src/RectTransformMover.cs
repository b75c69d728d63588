/*
 * Bobs a UI element up and down in a repeating cycle. Update counts down a rest and then starts
 * Bob, which moves through one full sine wave of height maxOffset over totalTime before setting
 * the next rest.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(RectTransform))]
public class RectTransformMover : MonoBehaviour {
	
	public float maxOffset;
	public float totalTime;
	
	public float restTime;
	public float initialRestTime;
	
	private RectTransform _myRT;
	private float _restTime;
	
	private Vector2 _initialPos;
	
	void Start () {
		_restTime = initialRestTime;
		_myRT = GetComponent<RectTransform>();
		_initialPos = _myRT.anchoredPosition;
	}
	
	void OnEnable() {
		_restTime = initialRestTime;
	}
	
	void OnDisable() {
		// If the component is disabled before Start runs, no start position exists yet, so the
		// RectTransform is only fetched.
		if ( _myRT == null ) {
			_myRT = GetComponent<RectTransform>();
		}
		else {
			_myRT.anchoredPosition = _initialPos;
		}
		StopAllCoroutines();
	}
	
	void Update () {
		// A rest of zero or less never starts a bob, because only a countdown crossing zero
		// triggers one.
		if ( _restTime > 0 ) {
			_restTime -= Time.deltaTime;
			if ( _restTime <= 0) {
				StartCoroutine(Bob());
			}
		}
	}
	
	IEnumerator Bob() {
		float activeTime = 0;
		// The position is captured again at each bob, so moves made during the rest are kept as
		// the new baseline.
		_initialPos = _myRT.anchoredPosition;
		
		while (activeTime < totalTime) {
			_myRT.anchoredPosition = _initialPos + Vector2.up*maxOffset*Mathf.Sin(activeTime/totalTime*Mathf.PI*2f);
			activeTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		_myRT.anchoredPosition = _initialPos;
		
		_restTime = restTime;
	}
}
