using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game-over screen (Resources "UI/UI-GameOver").
/// </summary>
public class UIGameOver : MonoBehaviour
{
	public Text textOutcome;
	public GameObject buttonNextChallenge;

	public void OnTriggerGameOver (int challengeMaxNumber, bool success)
	{
		textOutcome.text = success ? "Challenge complete" : "Challenge failed";
		// The next challenge is offered only after a win below the last challenge.
		buttonNextChallenge.SetActive (success && DataManager.GetChallengeIndex () < challengeMaxNumber);
	}
}
