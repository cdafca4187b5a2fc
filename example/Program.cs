using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: plays the engine's part for one run, from the menu through challenges 1 and 2 and
// back to the menu; the game's own buttons load every scene after the first.
public static class Program
{
	public static void Main ()
	{
		Engine.Clear ();
		Scenes.Prefabs ();
		SceneManager.LoadScene (UIGameOver.menuScene);
		Engine.Frame (0.02f);

		GameObject.Find ("Character-Blaze").GetComponent<CharacterSelection> ().SelectCharater ();
		GameObject.Find ("Challenge-1").GetComponent<ChallengeSelect> ().OpenInfoWindow ();
		Engine.Frame (0.02f);
		UIChallengeInfoPanel panel = GameObject.Find ("UI-ChallengeInfo").GetComponent<UIChallengeInfoPanel> ();
		Debug.Log ("Challenge: " + panel.status_location.text + ", waves: " + panel.status_waves.text + ", reward: " + panel.status_reward.text);

		panel.AcceptChallenge ();
		Play ();
		GameObject.Find ("UI-GameOver").GetComponent<UIGameOver> ().NextChallenge ();
		Play ();
		GameObject.Find ("UI-GameOver").GetComponent<UIGameOver> ().BackToMenu ();
		Engine.Frame (0.02f);
		Debug.Log ("Menu energy: " + GameObject.Find ("EnergyText").GetComponent<Text> ().text + ", challenge progress: " + DataManager.GetChallengeProgress ());
	}

	// Fights the loaded stage until its game-over screen shows, and prints its outcome.
	static void Play ()
	{
		Debug.Log ("Stage " + DataManager.GetCurrentChallengeLevel () + ", energy " + DataManager.GetGameEnergy ());
		for (int frame = 0; frame < 6000 && GameObject.Find ("UI-GameOver") == null; frame++)
			Scenes.FightFrame ();
		Debug.Log ("Result: " + GameObject.Find ("Outcome").GetComponent<Text> ().text + ", reward unlocked: " + DataManager.IsItemUnlocked ("Ability-Flare"));
	}
}
