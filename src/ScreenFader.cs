/*
 * Fades a full-screen image in or out by stepping its alpha each frame while the component is
 * enabled. StartFadeIn and StartFadeOut enable the component, and Update disables it when the fade
 * ends, setting FadingInDone or FadingOutDone for callers that poll them.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Firebase.Analytics;

public class ScreenFader : MonoBehaviour {

	public Image Fader;

	private Color FC;
	public float FadeSpeed = 0.1f;

	public bool FadingIn;
	public bool FadingOut;
	public bool StartFadedIn;
	public bool StartWithFadeOut = true;

	public bool FadingInDone;
	public bool FadingOutDone;

	public bool ShowAds = true;

	void Start() {
		enabled = false;

		FC = Fader.color;
		FC.a = 0;

		if (StartWithFadeOut) {
			FC.a = 0.99f;
			Fader.color = FC;
			StartFadeOut();
		}

		if (StartFadedIn) {
			FC.a = 0.99f;
			Fader.color = FC;
		}

		Fader.color = FC;
	}

	public void StartFadeIn() {
		FadingIn = true;
		FadingOut = false;
		FadingInDone = false;
		FadingOutDone = false;

		Fader.enabled = true;
		enabled = true;
	}

	public void StartFadeOut() {
		FadingIn = false;
		FadingOut = true;
		FadingInDone = false;
		FadingOutDone = false;

		Fader.enabled = true;
		enabled = true;
	}

	public void SetAlphaZero() {
		FC = Fader.color;
		FC.a = 0;
		Fader.color = FC;

		FadingOutDone = true;
		FadingIn = false;
		FadingOut = false;
		Fader.enabled = false;
		enabled = false;
	}

	void Update() {
		FC = Fader.color;

		if (FadingIn) {
			// Steps are per frame, not per second: with FadeSpeed 0.1, a fade-in adds 0.05 and
			// takes about 20 frames from clear, while a fade-out from 0.99 takes 5 frames.
			FC.a += FadeSpeed / 2;
		}

		if (FadingOut) {
			FC.a -= FadeSpeed * 2;
		}

		Fader.color = FC;

		// A finished fade-out also hides the image, whereas a finished fade-in leaves it covering
		// the screen.
		if (FC.a <= 0 && FadingOut) {
			FadingOutDone = true;
			FadingIn = false;
			FadingOut = false;
			Fader.enabled = false;
			enabled = false;
		}

		if (FC.a >= 1 && FadingIn) {
			FadingInDone = true;
			FadingIn = false;
			FadingOut = false;
			enabled = false;
		}

	}

	public void ShowAdvertisement() {
		if (AdsHandler.Instance != null) {
			// iap_item_noads is set by the shop's no-ads purchases; the analytics event is logged
			// either way.
			if (PlayerPrefs.GetInt("iap_item_noads") == 0) {
				AdsHandler.Instance.LoadAd();
			}
			FirebaseAnalytics.LogEvent("Ads",
				new Parameter("Interstitial", "Interstitial")
			);
		}
	}
}
