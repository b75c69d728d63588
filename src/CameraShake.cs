/*
 * Jitters the local position on X and Z within a range that shrinks by damping per second,
 * snapping back to the origin once it reaches zero.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

    public float maxDistance;
    public float damping;

    private float _currentDistance;

    void Update ()
    {
        if(_currentDistance > 0)
        {
            _currentDistance -= Time.deltaTime * damping;
            if(_currentDistance <= 0)
            {
                transform.localPosition = Vector3.zero;
                return;
            }

            transform.localPosition = new Vector3(Random.Range(-_currentDistance, _currentDistance), 0, Random.Range(-_currentDistance, _currentDistance));
        }
    }

    public void ShakeCamera(float shakeAmount)
    {
        // A weaker shake never shortens a stronger one already running.
        _currentDistance = Mathf.Max(_currentDistance, maxDistance * shakeAmount);
    }
}
