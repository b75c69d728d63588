/*
 * Lets a touch drag pan the camera. While idle, a new touch inside this object's BoxCollider2D
 * starts scrolling: it disables the OrthoSmoothFollow, shows the listed objects and records the
 * touch. While scrolling, a drag beyond distanceThreshold moves the follower's transform against
 * the finger. Holding still past holdToReturn, or having no touches for longer than timeToReturn,
 * hands control back to the follower and hides the objects. After each enable, touches are ignored
 * for holdToReturn seconds.
 */
using UnityEngine;

public class Scroller : MonoBehaviour 
{
    public Camera cameraToUse;
    public float speed;
    public float distanceThreshold = .2f;
    public OrthoSmoothFollow cameraMover;
    public float holdToReturn;
    public float timeToReturn;
    public GameObject[] toEnableOnScroll;

    private bool _scrolling;
    private Vector3 _lastPos;
    private int _touchId;
    private float _timeHeld;
    private float _timeIgnored;
    private float _timeToIgnore;

    private BoxCollider2D _collider;

    private void Start()
    {
        _collider = GetComponent<BoxCollider2D>();
    }

    private void OnEnable()
    {
        // Enabling restarts the ignore window.
        _timeToIgnore = holdToReturn;
    }

    private void Update()
    {
        if(_scrolling)
        {
            // After the tracked touch has ended, a new touch beginning inside the collider resumes
            // the drag without leaving scroll mode.
            if(_touchId == -1)
            {
                foreach(Touch t in Input.touches)
                {
                    if(t.phase == TouchPhase.Began)
                    {
                        if(_collider.bounds.Contains(cameraToUse.ScreenToWorldPoint(t.position)))
                        {
                            _touchId = t.fingerId;
                            _lastPos = cameraToUse.ScreenToWorldPoint(t.position);
                            return;
                        }
                    }
                }
            }

            // With no fingers down, time accumulates toward timeToReturn; it is reset only when a
            // touch begins.
            if(Input.touchCount <= 0)
            {
                _touchId = -1;
                _timeIgnored += Time.deltaTime;
                if(_timeIgnored > timeToReturn)
                {
                    cameraMover.enabled = true;
                    foreach(GameObject g in toEnableOnScroll)
                    {
                        g.SetActive(false);
                    }
                    _scrolling = false;
                }
                return;
            }

            // The drag follows only the first touch, whatever _touchId holds.
            Touch t2 = Input.GetTouch(0);
            if(t2.phase == TouchPhase.Ended || t2.phase == TouchPhase.Canceled)
            {
                _touchId = -1;
                return;
            }

            if(t2.phase == TouchPhase.Began)
            {
                _lastPos = cameraToUse.ScreenToWorldPoint(t2.position);
                _timeHeld = 0;
                _timeIgnored = 0;
            }
            else
            {
                // For this step, _lastPos holds the world-space drag since the previous frame.
                _lastPos = cameraToUse.ScreenToWorldPoint(t2.position) - _lastPos;
                if(_lastPos.magnitude >= distanceThreshold)
                {
                    // Screen y maps to world z and both axes are negated, so the camera moves
                    // opposite to the finger, scaled by speed and frame time.
                    _lastPos.Set(-_lastPos.x, 0, -_lastPos.y);
                    _lastPos = _lastPos * speed * Time.deltaTime;

                    cameraMover.transform.Translate(_lastPos);
                }
                else
                {
                    // Frames of small movement add up since the touch began; for example, with
                    // holdToReturn 1, over a second of them ends scrolling.
                    _timeHeld += Time.deltaTime;
                    if(_timeHeld > holdToReturn)
                    {
                        cameraMover.enabled = true;
                        _scrolling = false;
                        foreach(GameObject g in toEnableOnScroll)
                        {
                            g.SetActive(false);
                        }
                    }
                }
                // The raw world position is stored again so the next frame's difference is
                // correct.
                _lastPos = cameraToUse.ScreenToWorldPoint(t2.position);
            }
        }
        else
        {
            if(_timeToIgnore > 0)
            {
                _timeToIgnore -= Time.deltaTime;
                return;
            }

            foreach(Touch t in Input.touches)
            {
                // Any touch that is not in its Began phase stops the search for this frame.
                if(t.phase != TouchPhase.Began)
                {
                    return;
                }

                Bounds b = _collider.bounds;
                // This object's z is added to the projected point before the bounds test.
                if(b.Contains(cameraToUse.ScreenToWorldPoint(t.position) + Vector3.forward * transform.position.z))
                {
                    foreach(GameObject g in toEnableOnScroll)
                    {
                        g.SetActive(true);
                    }
                    _touchId = t.fingerId;
                    _lastPos = cameraToUse.ScreenToWorldPoint(t.position);
                    _scrolling = true;
                    cameraMover.enabled = false;
                    _timeHeld = 0;
                    _timeIgnored = 0;
                    return;
                }
            }
        }
    }
}
