/*
 * A login button that hides itself once sign-in starts or has already succeeded, and reappears
 * when the manager's Login event reports failure.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialLoginButton : MonoBehaviour {
	public SocialManager manager;
	public Image platformImage;
	public Sprite iOSPlatformSprite;
	public Sprite androidPlatformSprite;

	void Start () {
		manager.Login += IsAuthenticated;
		platformImage.sprite = androidPlatformSprite;
	}
	
	void OnEnable () {
		// The button stays visible until a login result exists.
		if (manager.HasLoginResult() && manager.IsLoggedIn()) {
			gameObject.SetActive(false);
		}
	}
	
	public void Authenticate() {
		manager.SignIn();
		gameObject.SetActive(false);
	}
	
	public void IsAuthenticated(bool auth) {
	
		if (!auth) {
			gameObject.SetActive(true);
		}
	}
}
