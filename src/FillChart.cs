/*
 * After SetPercentage, the chart waits delay seconds and then grows the image fill at
 * 1/timeToFillFull per second until it reaches pct.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillChart : MonoBehaviour {

	public Image fillImage;
	public float timeToFillFull;
	public float delay;
	
	private float _timeToFill;
	private float _fillTime;
	private float _delayTime;
	
	public void SetPercentage(float pct) {
		fillImage.fillAmount = 0;
		_timeToFill = pct * timeToFillFull;
		_fillTime = 0;
		_delayTime = delay;
	}
	
	void Update () {
	
		if (_delayTime > 0) {
			_delayTime -= Time.deltaTime;
			return;
		}
		else if (_fillTime < _timeToFill) {
			_fillTime += Time.deltaTime;
			fillImage.fillAmount = _fillTime / timeToFillFull;
			// The last frame usually overshoots, so the fill is pinned to exactly pct; for
			// example, pct 0.5 with timeToFillFull 2 ends at 0.5 after 1 second.
			if ( _fillTime >= _timeToFill ) {
				fillImage.fillAmount = (_timeToFill) / timeToFillFull;
			}
		}
	}
}
