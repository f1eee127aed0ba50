/*
 * Button handlers that open the more-games and rating screens through their singletons, open
 * social pages in the browser, or quit the application.
 */
using UnityEngine;
using VascoGames.Common;
using VascoGames.MoreGames;
using VascoGames.Rateme;

public class Socials : MonoBehaviour {

    public void MoreGames() {
		Singleton<MoreGamesManager>.Instance.Show();
    }

    public void RateGame() {
		Singleton<RatemeHandler>.Instance.SecureShowNow();
    }

    public void OpenFacebook() {
        Application.OpenURL("https://facebook.example/studio-page");
    }

    public void OpenTwitter() {
		Application.OpenURL("https://twitter.example/studio-page");
	}

    public void QuitGame() {
		Application.Quit();
	}

}
