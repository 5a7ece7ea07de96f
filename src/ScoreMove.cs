using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The points won, rising a little from where they were won before it removes itself.
/// </summary>
public class ScoreMove : MonoBehaviour
{
	private const float DURATION = 0.5f;

	public Text txtScore;

	public void initScoreMove(int score)
	{
		txtScore.text = score.ToString();
		transform.positionTo(DURATION, transform.position + new Vector3(0, 0.5f));
		Destroy(this.gameObject, DURATION);
	}
}
