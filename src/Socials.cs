/*
 * Passes menu button presses to the more-games and rating singletons, opens social pages in the
 * browser, and quits the application. Instance lets GameManager open the rating prompt.
 */
using UnityEngine;
using ZenmerexGames.Common;
using ZenmerexGames.Rateme;

public class Socials : MonoBehaviour {

	public static Socials Instance;
	// Use this for initialization
	void Awake () {
		Instance = this;
	}

	public void MoreGames(){

		Singleton<MoreGamesManager>.Instance.Show ();
	}
    public void RateGame () {
		// GameManager calls this on every third qualifying level finish.
		Singleton<RatemeHandler>.Instance.SecureShowNow();
	}

    public void OpenFacebook()
    {

        Application.OpenURL("https://www.facebook.com/ExampleStudioPage");
    }
    public void OpenTwitter()
    {

        Application.OpenURL("https://twitter.com/examplestudio");
    }

	public void QuitGame(){
		// Application.Quit has no effect in the editor.
		Application.Quit();
	}
}
