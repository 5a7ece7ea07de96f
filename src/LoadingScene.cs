/*
 * Start loads the database, resets both models and, unless ads were removed, sets up payment and
 * preloads an interstitial. Update fills the bar by 0.005 per frame, so the game scene loads after
 * 200 frames whatever the progress of that setup.
 */
using UnityEngine;
using UnityEngine.UI;
using Dragon.Models;
using Dragon.Databases;
using Dragon.Utillities;

public class LoadingScene : MonoBehaviour
{
    public Image loading;
    private float percent;

    bool loadScene;

	// Use this for initialization
	void Start ()
    {  
		Database.LoadDB ();
		UserModel.getInstanse ().ResetData ();
		MiniModel.getInstanse ().ResetData ();
		if (!UserModel.getInstanse ().NoAds) {
			UserModel.getInstanse ().initPayment ();
			GGMobileAds.getInstanse().InstanseInterstitialAd();
		}
	}
	
	// Update is called once per frame
	void Update ()
    {
        percent += 0.005f;
        loading.fillAmount = percent;
        if (!loadScene && percent >= 1)
        {
            loadScene = true;
            Util.LoadScene("GameScene");
        }
	}
}
