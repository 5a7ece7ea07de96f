/*
 * Persistent sound host. Background music plays through sourceAudio, and each SFX name gets a
 * child container named GGClip_ plus the name, holding pooled SFXPool instances. playSFX reuses an
 * inactive instance or clones poolSFX, and SFXPool hides each instance once its playback ends.
 * Update destroys hidden instances every five seconds, and destroys all of them when the loaded
 * scene changes. Play and stop both do nothing while GGSoundManager reports SFX as off.
 */
using UnityEngine;
using Dragon.Sounds;

public class GGSoundManagerEditor:MonoBehaviour
{
	public string currentScene;
	public AudioSource sourceAudio;
    public GameObject poolSFX;

    private float time;
    /// <summary>
    /// Seconds between sweeps of finished SFX instances; time accumulates frame time toward this
    /// value.
    /// </summary>
    private float timeClearPool = 5;

    public void MuteMusic()
    {
        if(!sourceAudio.mute)
        {
            sourceAudio.mute    = true;
        }
        else
        {
            sourceAudio.mute    = false;
        }
    }

    public void playSFX(string clipname, bool loop = false)
    {
        if (GGSoundManager.getInstance().IsSFXOn == 1)
        {
            // Reuses the container for this clip name, creating it under this object on first use.
            Transform sfxSound = this.transform.FindChild("GGClip_" + clipname);
            GameObject goSound;
            if (sfxSound == null)
            {
                goSound = new GameObject("GGClip_" + clipname);
                goSound.transform.parent = this.transform;
            } else
            {
                goSound = sfxSound.gameObject;
            }

            Transform trSFX = null;
            foreach (Transform sfx in goSound.transform)
            {
                // For a looping request the first child is taken whether or not it is active, so
                // one looping instance per clip is reused; otherwise the first inactive child is
                // taken.
                if(loop)
                {
                    trSFX = sfx;
                    break;
                }
                if(!sfx.gameObject.activeSelf)
                {
                    trSFX = sfx;
                    break;
                }                    
            }
            // The clip is loaded from Resources/Sounds on every call; a missing clip gives null.
            AudioClip audioClip = (AudioClip)Resources.Load("Sounds/" + clipname);
            if(trSFX == null)
            {
                var go  = (GameObject) Instantiate(poolSFX);
                go.name = "GGClip_" + clipname;
                go.transform.parent = goSound.transform;
                go.GetComponent<SFXPool>().Play(audioClip, loop);
            }
            else
            {
                // Reactivated before Play; SFXPool.Play ignores the request if its source is still
                // playing.
                trSFX.gameObject.SetActive(true);
                trSFX.gameObject.GetComponent<SFXPool>().Play(audioClip, loop);
            }
        }
    }

    /// <summary>
    /// Stop audioClip
    /// <para>Stop audioClip sound</para>
    /// </summary>
    /// <param name="clipname"></param>
    public void stopSFX(string clipname)
    {
        if(GGSoundManager.getInstance().IsSFXOn == 1)
        {
            Transform sfxSound = this.transform.FindChild("GGClip_" + clipname);
            if(sfxSound != null)
            {
                foreach (Transform sfx in sfxSound)
                {
                    if (sfx.gameObject.activeSelf)
                    {
                        sfx.GetComponent<SFXPool>().Stop();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stop sfx
    /// <para>Stop all sfx</para>
    /// </summary>
    public void clearSound(bool clearActive = false)
    {
        // With clearActive true, every instance is destroyed, including playing ones; with false,
        // only those SFXPool has deactivated. The containers themselves remain.
        foreach (Transform child in transform)
        {
            for (int i = 0; i < child.childCount; i++)
            {
                var sfx = child.GetChild(i);
                if (clearActive)
                {
                    Destroy(sfx.gameObject);
                }
                else if(!sfx.gameObject.activeSelf)
                {
                    Destroy(sfx.gameObject);
                }

            }
        }
    }

    public void onDestroy()
    {
        Destroy(transform.gameObject);
    }

	void Awake()
	{
        if (GGSoundManager.getInstance().IsMusicOn == 0)
        {
            sourceAudio.mute    = true;
        }

		// Survives scene loads, so the scene check in Update is what clears sounds between scenes.
		DontDestroyOnLoad(transform.gameObject);		
	}

	// Use this for initialization
	void Start ()
	{
		currentScene 	        = Application.loadedLevelName;			
	}
	
	// Update is called once per frame
	void Update ()
	{
		//Check scene != previous scene => Chuyển màn => clear audio
        if (!Application.loadedLevelName.Equals(currentScene))
        {
            currentScene = Application.loadedLevelName;
            clearSound(true);
        }
        time += Time.deltaTime;
        if(time >= timeClearPool)
        {
            time = 0;
            clearSound();
        }
    }           
}
