/*
 * Scrolls a group of background pieces left while run is true. Each piece that has left the screen
 * is moved 1920 local units to the right so it can be reused. When run is false, the Animator is
 * put into playback mode instead.
 */
using UnityEngine;

public class AnimationBotController : MonoBehaviour {

	public Animator anim;
	public Transform lines;
	public bool run = false;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		if (run) {
			anim.StopPlayback ();
			lines.Translate (Vector3.left  * Time.deltaTime*0.3f);
			foreach (Transform transBG in lines) {
				// checkInCamera pads the screen rectangle by 100 pixels, so a piece is only
				// recycled once it is fully off-screen and at or past world x -6.4.
				if (!checkInCamera (transBG.position, 100f)) {
					if (transBG.position.x <= -6.4f) {
						transBG.gameObject.SetActive(false);
						transBG.localPosition = new Vector3(transBG.localPosition.x + 1920, transBG.localPosition.y, transBG.localPosition.z);
						transBG.gameObject.SetActive(true);
					}
				}
			}
		} else {
			anim.StartPlayback ();
		}
	}

	private bool checkInCamera(Vector3 centerObj, float sizeObj) {

		var pos = Camera.main.WorldToScreenPoint(centerObj);

		return (pos.x + sizeObj > 0 && pos.x - sizeObj < Screen.width && pos.y + sizeObj > 0 && pos.y - sizeObj < Screen.height);
	}
}
