/*
 * Pulses the sprite's alpha between minAlpha and maxAlpha, taking pingPongTime seconds for each
 * direction, and restarts from minAlpha each time the component is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteFlashAlpha : MonoBehaviour 
{
    public float minAlpha;
    public float maxAlpha;
    public float pingPongTime;

    private Color _minColor;
    private Color _maxColor;
    private SpriteRenderer _mySprite;
    private float _activateTime;

    private void OnEnable()
    {
        // Both colours are built once, from the sprite's colour at first enable, and keep those
        // RGB values afterward.
        if(_mySprite == null)
        {
            _mySprite = GetComponent<SpriteRenderer>();
            _minColor = new Color(_mySprite.color.r, _mySprite.color.g, _mySprite.color.b, minAlpha);
            _maxColor = new Color(_mySprite.color.r, _mySprite.color.g, _mySprite.color.b, maxAlpha);
        }
        _mySprite.color = _minColor;
        _activateTime = Time.timeSinceLevelLoad;
    }

    private void Update()
    {
        // PingPong with length 1 makes t rise from 0 to 1 over pingPongTime, then fall back over
        // the next pingPongTime.
        _mySprite.color = Color.Lerp(_minColor, _maxColor, Mathf.PingPong((Time.timeSinceLevelLoad - _activateTime)/pingPongTime, 1));
    }
}
