// Stand-in for the ad SDK components (AdsHandler, VideoAdHandler, vg_interstitial): scene objects that log;
// a rewarded video always counts as watched.
using System;
using System.Collections;
using UnityEngine;

public class AdsHandler : MonoBehaviour
{
    public static AdsHandler Instance;
    void Awake() { Instance = this; }
    public void LoadAd() { Debug.Log("Ads: interstitial loaded"); }
    public void ShowBanner() { Debug.Log("Ads: banner shown"); }
    public void HideBanner() { Debug.Log("Ads: banner hidden"); }
}

public class VideoAdHandler : MonoBehaviour
{
    public static VideoAdHandler Instance;
    void Awake() { Instance = this; }
    public void ShowAdvertisement() { Debug.Log("Ads: rewarded video watched"); }
    public void ShowAdvertisement(Action callback)
    {
        ShowAdvertisement();
        callback?.Invoke();
    }
}

public class vg_interstitial : MonoBehaviour
{
    public IEnumerator loadbanner(int id)
    {
        Debug.Log("Ads: interstitial banner " + id + " shown");
        yield break;
    }
}
