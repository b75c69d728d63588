/*
 * Applies a tile's effects when the player enters it: shuffle tiles grant a reroll and station
 * achievements, bonus points come with an effect, and a HandleEnter message then goes to this
 * object and its children.
 */
using UnityEngine;

public class SpecialTile : MonoBehaviour {

	public bool grantsShuffle;
	public bool isObstacle;
	public int extraPoints;
	
	private bool _grantedShuffle;
	
	void Start() {
		_grantedShuffle = false;
	}
	
	public void PlayerEntered(GameManager manager) {
		if ( grantsShuffle ) {
			FindObjectOfType<RerollController>().GiveReroll();
			// The flag belongs to each tile, so the repeat-visit achievement needs a second entry
			// into the same station.
			if ( _grantedShuffle ) {
				SocialManager.instance.SubmitAchievement("SameStationTwice");
			}
			SocialManager.instance.SubmitAchievement("VisitAStation");
			_grantedShuffle = true;
		}
		
		if ( extraPoints > 0 ) {
			manager.GivePoints(extraPoints);
			EffectsManager.Instance.DoPointGainEffect(transform.position, extraPoints);
		}
		
		BroadcastMessage("HandleEnter");
	}
}
