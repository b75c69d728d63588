/*
 * Floating score text for the points pool. DoPointEffect shows the number and starts a countdown.
 * Update fades the text to clear white while sliding it toward offset, and on expiry clears and
 * resets it so IsDone lets the pool reuse it.
 */
using UnityEngine;

public class SimplePointsEffect : PointsEffect 
{
    private static Color _whiteClear = new Color(1, 1, 1, 0);

	public TextMesh text;
	public float timeForEffect;
	public Vector3 offset;

	private float _currentTime;

	private void Awake()
	{
		text.text = string.Empty;
	}

	public override void DoPointEffect(int numPoints)
	{
		text.text = numPoints.ToString();
		_currentTime = timeForEffect;
	}

	public override bool IsDone()
	{
		return (_currentTime <= 0);
	}

	private void Update()
	{
		if(_currentTime > 0)
		{
			_currentTime -= Time.deltaTime;
			if(_currentTime <= 0)
			{
				text.text = string.Empty;
				text.color = Color.white;
				text.transform.localPosition = Vector3.zero;
			}
			else
			{
				// For example, with timeForEffect 1 and 0.25 s left, the text is 75% faded and 75%
				// of the way to offset.
				text.color = Color.Lerp(Color.white, _whiteClear, (timeForEffect - _currentTime)/timeForEffect);
				text.transform.localPosition = Vector3.Lerp(Vector3.zero, offset, (timeForEffect - _currentTime) / timeForEffect);
			}
		}
	}
}
