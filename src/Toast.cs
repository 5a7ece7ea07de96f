using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message that removes itself once its seconds are up, paused or not.
/// </summary>
public class Toast : MonoBehaviour
{
	public Text txtMsg;
	public string msg = string.Empty;
	public int bitmap;

	private float timeLeft;

	public void initData(string msg, float timeInSecond, bool useBitmap)
	{
		this.msg = msg;
		bitmap = useBitmap ? 1 : 0;
		txtMsg.text = msg;
		timeLeft = timeInSecond;
	}

	// Update is called once per frame
	void Update ()
	{
		timeLeft -= Time.unscaledDeltaTime;
		if (timeLeft <= 0)
		{
			Destroy (this.gameObject);
		}
	}
}
