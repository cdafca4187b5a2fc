using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game-over screen (Resources "UI/UI-GameOver").
/// </summary>
public class UIGameOver : MonoBehaviour
{
	public const string menuScene = "Menu";
	public Text textOutcome;
	public GameObject buttonNextChallenge;
	// the energy a challenge costs, as the menu's info panel charges it
	public int challengeCost = 1;
	// the challenge after the stage that just ended
	int nextChallengeIndex;

	public void OnTriggerGameOver (int challengeMaxNumber, bool success)
	{
		nextChallengeIndex = DataManager.GetChallengeIndex () + 1;
		textOutcome.text = success ? "Challenge complete" : "Challenge failed";
		// The next challenge is offered only after a win below the last challenge.
		buttonNextChallenge.SetActive (success && nextChallengeIndex <= challengeMaxNumber);
	}

	// The next challenge button: the next main challenge is stored as the menu stores it, then accepted.
	public void NextChallenge ()
	{
		GameObject challengeObject = Resources.Load ("Challenges/Challenge-" + nextChallengeIndex) as GameObject;
		DataManager.SetChallengeIndex (nextChallengeIndex);
		DataManager.SetChallengeList (challengeObject.name);
		DataManager.SetChallengeType (true);
		DataManager.SetCurrentChallengeLevel ("Challenge-" + nextChallengeIndex);
		UIChallengeInfoPanel.Accept (challengeObject.GetComponent<Challenge> (), challengeCost);
	}

	// The menu button.
	public void BackToMenu ()
	{
		SceneManager.LoadScene (menuScene);
	}
}
