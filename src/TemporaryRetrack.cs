/*
 * Temporarily points the camera follower at another transform. It freezes the current TileMover,
 * waits for this object to stop moving and pauses for pauseTime. It then returns the follower to
 * its original target, waits for it to settle again and restores the mover's speed. Calls made
 * while a retrack is running are ignored.
 */
using UnityEngine;
using System.Collections;

public class TemporaryRetrack : MonoBehaviour 
{
    public float pauseTime;
    public OrthoSmoothFollow mySmoothFollow;
    public TileMover currentMover;

    private Transform _defaultFollow;
    private bool _tempRetracking;
    private float _countdown;
    private Vector3 _lastPos;

    private void Start()
    {
        _defaultFollow = mySmoothFollow.target;
        _tempRetracking = false;
    }

    public void LookAt(Transform t)
    {
        if(_tempRetracking)
        {
            return;
        }
        StartCoroutine(TempLookat(t));
    }

    private IEnumerator TempLookat(Transform t)
    {
        _tempRetracking = true;
        // The speed is saved before it is zeroed, so it can be restored at the end.
        float oldSpeed = currentMover.speed;

        currentMover.speed = 0;
        mySmoothFollow.target = t;
        // The large starting value makes the settle loop run at least once.
        _countdown = 1000f;
        while(_countdown > .1f)
        {
            // Here _countdown holds this object's speed in units per second; the wait ends once
            // that speed drops to 0.1 or less.
            _countdown = Vector3.Distance(transform.position, _lastPos) / Time.deltaTime;
            _lastPos = transform.position;
            yield return new WaitForEndOfFrame();
        }

        _countdown = pauseTime;
        while(_countdown > 0)
        {
            _countdown -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The same settle wait follows, so the mover resumes only after the camera is back in
        // place.
        mySmoothFollow.target = _defaultFollow;
        _countdown = 1000f;
        while(_countdown > .1f)
        {
            _countdown = Vector3.Distance(transform.position, _lastPos) / Time.deltaTime;
            _lastPos = transform.position;
            yield return new WaitForEndOfFrame();
        }

        currentMover.speed = oldSpeed;
        _tempRetracking = false;
    }
}
