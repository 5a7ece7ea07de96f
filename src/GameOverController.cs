/*
 * Shows the end-of-game panel: Start may flag an interstitial ad, copies score and depth from
 * UserModel into the text fields, runs the best-score check and hides the no-ads button for users
 * who already have NoAds. The buttons either reload the game scene with both models reset, or
 * return to the menu after tearing down sound, the pause counter and the purchase listener, or
 * start a purchase or restore through UserModel.payment.
 */
using UnityEngine;
using UnityEngine.UI;

using Dragon.Utillities;
using Dragon.Sounds;
using Dragon.Models;

public class GameOverController : MonoBehaviour {

	private GameController gameController;
	
	public Text score;
	public Text depth;
	public GameObject noAds_btn;
	public GameObject restore_btn;
	private bool flag;
	
	// Use this for initialization
	void Start () {
		// Every game over flags an ad for users without NoAds; unlike the pause panel, countPause
		// is not checked here.
		if (!UserModel.getInstanse ().NoAds) 
		{
			GGMobileAds.getInstanse().flagShow = true;
		}
		
		gameController = GameObject.Find ("Game").GetComponent<GameController> ();
        
		score.text = UserModel.getInstanse().Score.ToString();
		depth.text = UserModel.getInstanse().Depth.ToString();

		UserModel.getInstanse().CheckBestScore();
		if (UserModel.getInstanse().NoAds) 
		{
			Util.hide(noAds_btn);	
		}
	}
	
	// Update is called once per frame
	void Update () {
		// While flagShow stays set, ShowInterstitialAd is called again on every frame.
		if (GGMobileAds.getInstanse().flagShow) {
			GGMobileAds.getInstanse().ShowInterstitialAd();
		}
	}
	
    public void TryAgainOnClick()
	{
		Destroy(this.gameObject);
		Util.LoadScene("GameScene");
        Time.timeScale = 1;
        UserModel.getInstanse().ResetData();
        MiniModel.getInstanse().ResetData();
	}
	
	public void MenuOnClick()
	{
		Destroy(this.gameObject);
        Time.timeScale = 1;
        GGSoundManager.onDestroy();
        GGMobileAds.getInstanse().countPause = -1;
        if (UserModel.getInstanse().payment != null)
        {
            UserModel.getInstanse().payment.RemoveIapEventListener();
        }
		Util.LoadScene("MenuScene");
	}

	public void NoAdsOnClick()
	{
        GGSoundManager.getInstance().playSFX("click", false);
        if (UserModel.getInstanse().payment != null)
        {
            UserModel.getInstanse().payment.PurchaseProduct(Constants.PRODUCT_ID);
            Debug.Log("No ads");
        }
	}
	public void RestoreOnClick()
	{
        GGSoundManager.getInstance().playSFX("click", false);
        if (UserModel.getInstanse().payment != null)
        {
            UserModel.getInstanse().payment.QueryProduct();
        }
	}
}
