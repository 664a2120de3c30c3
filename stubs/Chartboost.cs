// Stand-in for the Chartboost SDK, an ad service that is not rebuilt here: starting it is logged.
namespace ChartboostSDK {

public class Chartboost {
    public static void Create() => UnityEngine.Debug.Log("Chartboost started");
}
}
