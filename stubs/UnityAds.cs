// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service that is not rebuilt here: an ad
// is always ready, and showing one is logged.
namespace UnityEngine.Advertisements {

public static class Advertisement {
    public static bool IsReady() => true;
    public static void Show() => Debug.Log("Unity Ads video shown");
}
}
