/*
 * Lazily created singleton that owns one interstitial ad. InstanseInterstitialAd creates and loads
 * the ad unless the user has removed ads. ShowInterstitialAd shows it only when it is loaded and
 * flagShow is set, then clears the flag and loads a fresh ad.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using Dragon.Utillities;

namespace Dragon.Models
{
    public class GGMobileAds
    {
        public int countPause = -1;

        private InterstitialAd interstitial;
        public bool flagShow = false;

        private static GGMobileAds instanse;

        public void InstanseInterstitialAd()
        {
            if (!UserModel.getInstanse().NoAds)
            {
                interstitial = new InterstitialAd(Utillities.Constants.IdPopup_Android);

                // Load an interstitial ad
                interstitial.LoadAd(new AdRequest.Builder().Build());
            }
        }

        public void ShowInterstitialAd()
        {
            // interstitial is assigned only by InstanseInterstitialAd, so that method has to have
            // run before this one.
            if (interstitial.IsLoaded())
            {
                if (flagShow == true)
                {
                    Debug.Log("Show ads");
                    interstitial.Show();
                    flagShow = false;

                    // Replaces the ad just shown with a newly loaded one for the next call.
                    InstanseInterstitialAd();
                }
            }
            else
            {
                Debug.Log("Interstitial is not ready yet!");
            }
        }
        public static GGMobileAds getInstanse()
        {
            if (instanse == null)
            {
                instanse = new GGMobileAds();
            }
            return instanse;
        }
    }
}
