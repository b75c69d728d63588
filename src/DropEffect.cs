/*
 * Animates a one-shot drop: the object starts at offset, falls to its original local position,
 * bounces back toward offset scaled by middlePeakAmount and settles again. firstHit and middlePeak
 * are fractions of timeToDrop that mark where each phase ends, and the component removes itself
 * when done.
 */
using UnityEngine;

public class DropEffect : MonoBehaviour 
{
	public Vector3 offset;
	public float timeToDrop;
	public bool doShakeEffect = true;
	public float firstHit;
    public float middlePeak;
    public float middlePeakAmount;

	private float _currentTime;
	private Vector3 _sourcePos;
	
	private void Start()
	{
		_currentTime = 0;
		_sourcePos = transform.localPosition;
		transform.localPosition = offset;
	}

	private void Update()
	{
		_currentTime += Time.deltaTime;
		if(_currentTime < firstHit * timeToDrop)
		{
			transform.localPosition = Vector3.Lerp(offset, _sourcePos, _currentTime/(firstHit * timeToDrop));
		}
		else if(_currentTime >= firstHit * timeToDrop && _currentTime < middlePeak * timeToDrop)
		{
			// Comparing the previous frame's time makes the sound, shake and smoke fire only on
			// the first frame past the hit.
			if(doShakeEffect && _currentTime - Time.deltaTime < firstHit * timeToDrop)
            {
                SoundManager.PlaySFX("Pop");

                EffectsManager.Instance.DoCameraShake(1.0f);
                EffectsManager.Instance.EmitSmokeParticles(transform.position, 1.0f);
            }
			// For example, with timeToDrop 1, firstHit 0.5 and middlePeak 0.75, at 0.625 s the
			// object is halfway from its rest position to offset * middlePeakAmount.
			transform.localPosition = Vector3.Lerp(_sourcePos, offset * middlePeakAmount, (_currentTime - (firstHit * timeToDrop)) / ((middlePeak - firstHit) * timeToDrop));
		}
		else if(_currentTime >= middlePeak * timeToDrop && _currentTime < timeToDrop)
		{
            transform.localPosition = Vector3.Lerp(offset * middlePeakAmount, _sourcePos, (_currentTime - (middlePeak * timeToDrop))/((1-middlePeak) * timeToDrop));
		}
		else
		{
			transform.localPosition = _sourcePos;
            // Only this component is destroyed; the object stays at its rest position.
            Destroy(this);
		}
	}
}
