/*
 * Handles in-app purchases and the video reward. These handlers add gold, set the no-ads flag, or
 * both, then fire a burst of coin or star particles from the screen centre and log an analytics
 * event.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Firebase.Analytics;

public class ShopHandler : MonoBehaviour {

	public static ShopHandler Instance;

	void Awake() {
		Instance = this;
	}

	public void BoughtSpecialOffer_1() {
		GameManager.Instance.AddGold(1000);
		// Random.Range with ints excludes the maximum, so 10 to 14 coins fly from the centre
		// toward the gold display.
		UIParticleHandler.Instance.ShowParticles(UIParticleHandler.sprites.Coin, Random.Range(10, 15), new Vector2(Screen.width / 2, Screen.height / 2), GameManager.Instance.UI_Gold.transform);

		// ScreenFader.ShowAdvertisement checks this flag before it loads an ad.
		PlayerPrefs.SetInt("iap_item_noads", 1);

		FirebaseAnalytics.LogEvent("Shop",
			new Parameter("IAP", "specialoffer 1, 2500 gold")
		);
	}

	public void BoughtGoldPack_1() {
		GameManager.Instance.AddGold(100);
		UIParticleHandler.Instance.ShowParticles(UIParticleHandler.sprites.Coin, Random.Range(10, 15), new Vector2(Screen.width / 2, Screen.height / 2), GameManager.Instance.UI_Gold.transform);

		FirebaseAnalytics.LogEvent("Shop",
			new Parameter("IAP", "goldpack 1, 100 gold")
		);
	}

	public void BoughtGoldPack_2() {
		GameManager.Instance.AddGold(500);
		UIParticleHandler.Instance.ShowParticles(UIParticleHandler.sprites.Coin, Random.Range(10, 15), new Vector2(Screen.width / 2, Screen.height / 2), GameManager.Instance.UI_Gold.transform);

		FirebaseAnalytics.LogEvent("Shop",
			new Parameter("IAP", "goldpack 2, 500 gold")
		);
	}

	public void BoughtNoAds() {
		// A null target leaves the stars to fall under particle gravity instead of homing in on a
		// display.
		UIParticleHandler.Instance.ShowParticles(UIParticleHandler.sprites.Star, Random.Range(10, 15), new Vector2(Screen.width / 2, Screen.height / 2), null);

		FirebaseAnalytics.LogEvent("Shop",
			new Parameter("IAP", "no ads")
		);

		PlayerPrefs.SetInt("iap_item_noads", 1);
	}

	public void WatchVideoForGold() {
		Debug.Log("WatchVideoForGold");
		// Gold is granted only in the completion callback, not at this point.
		VideoAdHandler.Instance.ShowAdvertisement(WatchVideoForGoldCompleted);
	}

	public void WatchVideoForGoldCompleted() {
		GameManager.Instance.AddGold(10);
		UIParticleHandler.Instance.ShowParticles(UIParticleHandler.sprites.Coin, Random.Range(10, 15), new Vector2(Screen.width / 2, Screen.height / 2), GameManager.Instance.UI_Gold.transform);

		FirebaseAnalytics.LogEvent("Ads",
			new Parameter("Reward_video", "10 free gold")
		);
	}
}
