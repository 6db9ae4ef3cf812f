// Stand-in for the special-offer service: it logs what it is asked and has nothing to show.
using Core.Utils;
using UnityEngine;

namespace Kanga.Market
{
    public class SpecialOfferManager : MonoSingleton<SpecialOfferManager>
    {
        public void TryShowSpecialOfferAtLocation(string location, bool force)
        {
            Debug.Log("special offer asked at " + location + ": none");
        }
    }
}
