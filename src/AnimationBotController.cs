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
			foreach (Transform tansBG in lines) {
				if (!checkInCamera (tansBG.position, 100f)) {
					if (tansBG.position.x <= -6.4f) {
						tansBG.gameObject.SetActive(false);
						tansBG.localPosition = new Vector3(tansBG.localPosition.x + 1920, tansBG.localPosition.y, tansBG.localPosition.z);
						tansBG.gameObject.SetActive(true);
					}
				}
			}
		} else {
			anim.StartPlayback ();
		}
	}

	private bool checkInCamera(Vector3 centerObj, float sizeObj) {

		var pos = Camera.main.WorldToScreenPoint(centerObj);

		var outSide = (pos.x + sizeObj > 0 && pos.x - sizeObj < Screen.width && pos.y + sizeObj > 0 && pos.y - sizeObj < Screen.height);

		return outSide;
	}
}
