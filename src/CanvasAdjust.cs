/*
 * On Awake, compares the screen aspect ratio with 640:960 (about 0.667). Wider screens match the
 * canvas to height, and narrower or equal ones match it to width; for example, 1080x1920 gives
 * 0.5625, so it matches width.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasAdjust : MonoBehaviour
{
	private const float STANDARD_WIDTH  = 640f;
	private const float STANDARD_HEIGHT = 960f;

	public CanvasScaler canvasScaler;
 
    void Awake()
    {
		float standard_ratio = STANDARD_WIDTH/STANDARD_HEIGHT;
		float current_ratio = (float)Screen.width/Screen.height;
		if (current_ratio > standard_ratio) {
			canvasScaler.matchWidthOrHeight = 1;
		}else{
			canvasScaler.matchWidthOrHeight = 0;
		}
    }

    void Start()
    {       
    }

    // Update is called once per frame
    void Update()
    {
	}
}
