/*
 * Counts the rerolls left, shows the count on two digits, and on a click resets every linked tile
 * selector and wiggles the effect target.
 */
using UnityEngine;
using UnityEngine.UI;

public class RerollController : MonoBehaviour {
	public RandomTileSelector[] toReroll;

	public int numRerolls = 1;

	public Text text;

	public RectTransformEffects toEffect;

	public int tapRotations = 2;
	public float tapSpeed = 720;

	public Vector2 wiggleOffset = Vector2.right * 10;
	public float wiggleTime = 0.5f;

	// Use this for initialization
	void Start () {
		// Format "00" pads to two digits: 3 shows as "03", 12 as "12".
		text.text = numRerolls.ToString("00");
	}

	public void OnMouseDown() {
		// Ignores clicks when no rerolls are left or the component is disabled.
		if(numRerolls <= 0 || !enabled) {
			return;
		}

		numRerolls--;
		SoundManager.PlaySFX("Reroll");
		text.text = numRerolls.ToString("00");
		
		foreach(RandomTileSelector selector in toReroll) {
			selector.ResetTile();
		}

		if(toEffect != null) {
			toEffect.Wiggle(wiggleOffset, wiggleTime);
		}
	}

	public void GiveReroll() {
		numRerolls++;
		text.text = numRerolls.ToString("00");

		if(toEffect != null) {
			toEffect.Spin(tapRotations, tapSpeed);
		}
	}
}
