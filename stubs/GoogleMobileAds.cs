// Stand-in for the Google Mobile Ads (AdMob) SDK, an ad service that is not rebuilt here: no ad is
// fetched; what is requested, shown and destroyed is logged, and an interstitial shows only once
// loaded.
using UnityEngine;

namespace GoogleMobileAds.Api {

public enum AdPosition { Top }

public class AdSize {
    public static readonly AdSize Banner = new();
}

public class AdRequest {
    public class Builder {
        public AdRequest Build() => new();
    }
}

public class BannerView {
    readonly string id;
    public BannerView(string adUnitId, AdSize size, AdPosition position) { id = adUnitId; }
    public void LoadAd(AdRequest request) => Debug.Log("AdMob banner requested: " + id);
    public void Destroy() => Debug.Log("AdMob banner destroyed: " + id);
}

public class InterstitialAd {
    readonly string id;
    bool loaded;
    public InterstitialAd(string adUnitId) { id = adUnitId; }

    public void LoadAd(AdRequest request) {
        loaded = true;
        Debug.Log("AdMob interstitial requested: " + id);
    }

    public void Show() {
        if (loaded) Debug.Log("AdMob interstitial shown: " + id);
        loaded = false;
    }

    public void Destroy() {
        loaded = false;
        Debug.Log("AdMob interstitial destroyed: " + id);
    }
}
}
