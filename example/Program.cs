using UnityEngine;
using UnityEngine.SceneManagement;

// The start: plays the engine's part for one run, from the menu through challenge 1.
public static class Program
{
	public static void Main ()
	{
		Engine.Clear ();
		Scenes.Prefabs ();
		Scenes.BuildMenu ();
		Engine.Frame (0.02f);

		GameObject.Find ("Character-Blaze").GetComponent<CharacterSelection> ().SelectCharater ();
		GameObject.Find ("Challenge-1").GetComponent<ChallengeSelect> ().OpenInfoWindow ();
		Engine.Frame (0.02f);
		UIChallengeInfoPanel panel = GameObject.Find ("UI-ChallengeInfo").GetComponent<UIChallengeInfoPanel> ();
		Debug.Log ("Challenge: " + panel.status_location.text + ", waves: " + panel.status_waves.text + ", reward: " + panel.status_reward.text);

		SceneManager.LoadScene ("Stage");
		Scenes.BuildStage ();
		for (int frame = 0; frame < 6000 && GameObject.Find ("UI-GameOver") == null; frame++)
			Scenes.FightFrame ();

		Debug.Log ("Result: " + GameObject.Find ("Outcome").GetComponent<UnityEngine.UI.Text> ().text);
		Debug.Log ("Progress: " + DataManager.GetChallengeProgress () + ", reward unlocked: " + DataManager.IsItemUnlocked ("Ability-Flare"));
	}
}
