// Stand-in for the cross-promotion service: it logs what it is asked and has nothing to show.
using Core.Utils;
using UnityEngine;

namespace Kanga
{
    public class CrossPromotionManager : MonoSingleton<CrossPromotionManager>
    {
        public bool CanShowCrossPromotionAtLocation(string location)
        {
            Debug.Log("cross promotion asked at " + location + ": none");
            return false;
        }
    }

    public class CrossPromotionAmbient : MonoBehaviour
    {
        public void Init(string crossPromotionLocation, string locationName)
        {
            Debug.Log("cross promotion ambient " + crossPromotionLocation + " " + locationName);
        }
    }

    public class CrossPromotionInterstitialPopup : MonoBehaviour
    {
        public static void TryShowBootPromotionInterstitial()
        {
            Debug.Log("cross promotion boot interstitial: none");
        }
    }
}
