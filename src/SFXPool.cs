/*
 * One pooled sound instance. Play only starts when nothing is playing, and Update deactivates the
 * object once an assigned clip has finished. That marks it free for reuse or cleanup by the sound
 * host.
 */
using UnityEngine;

public class SFXPool : MonoBehaviour
{
    public AudioSource sourceClip;

    public void Play(AudioClip audioClip, bool loop)
    {
        if (sourceClip != null && !sourceClip.isPlaying)
        {
            sourceClip.loop = loop;
            sourceClip.clip = audioClip;
            sourceClip.Play();
        }
    }

    public void Stop()
    {
        if (sourceClip != null && sourceClip.isPlaying)
        {
            sourceClip.Stop();
        }
    }

    // Use this for initialization
    void Start ()
    {
	}

	// Update is called once per frame
	void Update ()
    {
        if(sourceClip.clip != null && !sourceClip.isPlaying)
        {
            gameObject.SetActive(false);
        }
	}
}
