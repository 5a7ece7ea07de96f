/*
 * Runs the main menu: the music and SFX icons are set on start and again after each toggle, Escape
 * quits, and Play loads the loading scene after a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

using Dragon.Utillities;
using Dragon.Sounds;
using Dragon.Models;

public class MenuSceneController : MonoBehaviour {

	public Image SFX;
	public Image Sound;
	
	// Use this for initialization
	void Start () {
		
		SetIconSound ();
		
	}
	
	// Update is called once per frame
	void Update () {
		// Polled every frame; Unity maps the Android back button to Escape, so back also quits.
		if (Input.GetKey(KeyCode.Escape)){
			Application.Quit();
		}
	}
	
	public void PlayOnClick() 
	{
        GGSoundManager.getInstance().playSFX("click", false);
		Util.LoadScene ("LoadingScene");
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
	
	public void ExitOnClick()
	{
		Application.Quit ();
	}
	
	private void SetIconSound()
	{
		// Only a value of exactly 1 counts as on; any other value shows the off icon.
		if (GGSoundManager.getInstance().IsMusicOn==1) 
		{
			Sound.sprite = Util.createSprite("Images/Sounds/sound_on");
		}
		else 
		{
			Sound.sprite = Util.createSprite("Images/Sounds/sound_off");
		}
		
		if(GGSoundManager.getInstance().IsSFXOn==1)
		{
			SFX.sprite = Util.createSprite("Images/Sounds/sfx_on");
		}
		else 
		{
			SFX.sprite = Util.createSprite("Images/Sounds/sfx_off");
		}
	}
}
