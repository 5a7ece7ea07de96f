/*
 * Shows one of three banner images chosen by the constants below. initData hides all three first,
 * so exactly one is visible for a known id and none for any other value. onClose destroys the
 * whole object.
 */
using UnityEngine;
using Dragon.Utillities;

public class ImageText : MonoBehaviour
{
    public const int GOOD_JOB    = 0;
	public const int NO_MOVE     = 1;
	public const int TIME_UP     = 2;

	public GameObject goodjobGo;
	public GameObject nomoveGo;
	public GameObject timeupGo;

	// Use this for initialization
	void Start ()
	{	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}


	public void initData(int textId)
	{
		Util.hide (goodjobGo);
		Util.hide (nomoveGo);
		Util.hide (timeupGo);
		switch (textId) {
		case ImageText.GOOD_JOB:
			Util.show(goodjobGo);
			break;
		case ImageText.NO_MOVE:
			Util.show (nomoveGo);
			break;
		case ImageText.TIME_UP:
			Util.show (timeupGo);
			break;
		default:
			break;
		}
	}

	public void onClose()
	{
		Destroy (this.gameObject);
	}
}
