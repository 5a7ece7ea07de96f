/*
 * Shows the in-game pause panel with music and SFX toggles and resume, restart, menu and purchase
 * buttons. Start may flag an interstitial ad every fourth pause, sets the sound icons and hides
 * the restore button, plus the no-ads button for NoAds users. Resume hands GameController back its
 * saved state; resume, restart and menu all set Time.timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

using Dragon.Utillities;
using Dragon.Sounds;
using Dragon.Models;

public class PauseController : MonoBehaviour {

	private GameController gameController;
	
	public Image SFX;
	public Image Sound;
	public GameObject noAds_btn;
	public GameObject restore_btn;
	
	private bool flag;
	
	// Use this for initialization
	void Start () {
		// The ad is flagged only when countPause is a multiple of 4 and NoAds is off: 0, 4 and 8
		// qualify, 1 to 3 do not, and the -1 set by MenuOnClick gives -1 % 4 == -1, so it does not
		// qualify either.
		if (GGMobileAds.getInstanse().countPause % 4 == 0 && !UserModel.getInstanse().NoAds) 
		{
			GGMobileAds.getInstanse().flagShow = true;
		}

		gameController = GameObject.Find("Game").GetComponent<GameController>();
		
		SetIconSound();
		
		if (UserModel.getInstanse().NoAds) 
		{
			Util.hide(noAds_btn);
		}
		Util.hide(restore_btn);
	}
	
	// Update is called once per frame
	void Update () {
		if (GGMobileAds.getInstanse().flagShow) {
			GGMobileAds.getInstanse().ShowInterstitialAd();
		}
		// Rechecked every frame so the no-ads button disappears if NoAds becomes true while the
		// panel is open, for example after a purchase.
		if (UserModel.getInstanse().NoAds) 
		{
			Util.hide(noAds_btn);
		}
	}
	
	public void ResumeOnClick()
	{
        GGSoundManager.getInstance().playSFX("click", false);
		// Hands the game back the state it had, so a swap or combo that was running goes on to
		// its end before input returns; then the panel goes and time restarts.
		gameController.stateCurr = gameController.stateBeforePause;
		Destroy (this.gameObject);
        Time.timeScale = 1;
	}
	
	public void RestartOnClick()
	{
        GGSoundManager.getInstance().playSFX("click", false);
		Destroy (this.gameObject);
		Util.LoadScene("GameScene");
        Time.timeScale = 1;
        UserModel.getInstanse().ResetData();
        MiniModel.getInstanse().ResetData();
	}
	
	public void MenuOnClick()
	{
        GGSoundManager.getInstance().playSFX("click", false);
        // Reset before the scene load because Time.timeScale is global and carries over into the
        // next scene.
        Time.timeScale = 1;
        GGSoundManager.onDestroy();
        GGMobileAds.getInstanse().countPause = -1;
        if (UserModel.getInstanse().payment != null)
        {
            UserModel.getInstanse().payment.RemoveIapEventListener();
        }
		Destroy(this.gameObject);
		Util.LoadScene("MenuScene");
	}
	
	public void SFXOnClick()
	{
        GGSoundManager.getInstance().playSFX("click", false);
        GGSoundManager.getInstance().onOffSFX();
		SetIconSound ();
	}

    public void SoundOnClick()
	{
        GGSoundManager.getInstance().playSFX("click", false);
        GGSoundManager.getInstance().onOffMusic();
		SetIconSound ();
	}

	public void NoAdsOnClick()
	{
        GGSoundManager.getInstance().playSFX("click", false);
        // Without a payment object the click only plays the sound and nothing is bought.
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

    private void SetIconSound()
	{
		if (GGSoundManager.getInstance().IsMusicOn==1) 
		{
			Sound.sprite = Util.createSprite("Images/Sounds/sound_on");
		}
		else 
		{
			Sound.sprite = Util.createSprite("Images/Sounds/sound_off");
		}
		
		if(GGSoundManager.getInstance().IsSFXOn == 1)
		{
			SFX.sprite = Util.createSprite("Images/Sounds/sfx_on");
		}
		else 
		{
			SFX.sprite = Util.createSprite("Images/Sounds/sfx_off");
		}
	}
}
