/*
 * Fades a full-screen Image by stepping its alpha in Update. Callers start a fade and then poll
 * FadingInDone or FadingOutDone until it ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour {
	public float FadeSpeed = 0.1f;
	public bool StartWithFadeOut = true;

	Image Fader;
	public bool FadingIn;
	public bool FadingOut;

	public bool FadingInDone;
	public bool FadingOutDone;

	Color FC;

	// Use this for initialization
	void Awake () {
		Fader = GetComponent<Image> ();
	}

	// Use this for initialization
	void Start () {
		// The component is disabled until a fade starts, so Update only runs while fading.
		enabled = false;

		FC = Fader.color;
		FC.a = 0f;
		// Starts nearly opaque and fades out, which reveals the scene on load.
		if (StartWithFadeOut) {
			FC.a = 0.99f;
			Fader.color = FC;
			StartFadeOut ();
		}
		Fader.color = FC;

	}

	public void StartFadeIn(){

		FadingIn = true;
		FadingOut = false;
		FadingInDone = false;
		FadingOutDone = false;

		Fader.enabled = true;
		enabled = true;



	}
	public void StartFadeOut(){

		FadingIn = false;
		FadingOut = true;
		FadingInDone = false;
		FadingOutDone = false;

		Fader.enabled = true;
		enabled = true;


	}

	/// <summary>
	/// Clears the overlay at once and reports the fade-out as done.
	/// </summary>
	public void SetAlphaZero(){
		FC = Fader.color;
		FC.a = 0f;
		Fader.color = FC;
		FadingOutDone = true;
		FadingIn = false;
		FadingOut = false;

		Fader.enabled = false;
		enabled = false;
	}
	// Update is called once per frame
	void Update () {

		FC = Fader.color;

		if (FadingIn) {
			// The steps are per frame, not per second. At the default 0.1, a fade-in adds 0.05 per
			// frame, so 0 to 1 takes 20 frames; a fade-out subtracts 0.2, so 0.99 clears in 5
			// frames.
			FC.a += FadeSpeed / 2f;
		}
		if (FadingOut) {
			FC.a -= FadeSpeed * 2;
		}

		Fader.color = FC;

		if (FC.a <= 0 && FadingOut) {
			FadingOutDone = true;
			FadingIn = false;
			FadingOut = false;
			Fader.enabled = false;
			enabled = false;
		}

		// After a fade-in the Image stays enabled and opaque, covering the screen until
		// StartFadeOut.
		if (FC.a >= 1 && FadingIn) {
			FadingInDone = true;
			FadingIn = false;
			FadingOut = false;


			enabled = false;
		}

	}

	public void ShowAdvertisement()
    {
        if (AdsHandler.Instance != null)
        {
            AdsHandler.Instance.LoadAd();
            if (GoogleAnalyticsV4.instance != null)
                GoogleAnalyticsV4.instance.LogEvent("Ads", "Interstitial", "Called", 1);
        }
    }
}
