/*
 * Checks the menu by calling its UI handlers directly and reading saved values back, with
 * PlayerPrefs emptied by Engine.Clear before each test. Reloads go through SceneManager.LoadScene,
 * which destroys the old menu at once and rebuilds it from the host's builder. Later lookups by
 * name therefore find only the new objects.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The menu: challenge list, info panel, character selection, saved data, energy and play time.
public class MenuTests : GameTest
{
	public MenuTests ()
	{
		// Building the scene only creates its objects; the frame that follows runs their Awake,
		// OnEnable and Start.
		Scenes.BuildMenu ();
		Frames (1);
	}

	static ChallengeSelect Challenge (string name)
	{
		return Find<ChallengeSelect> (name);
	}

	static void ReloadMenu ()
	{
		SceneManager.LoadScene (UIGameOver.menuScene);
		Frames (1);
	}

	[Fact]
	public void ChallengeListLocksByProgressAndOpensSideChallengesAfterTheirParent ()
	{
		Assert.True (Challenge ("Challenge-1").isUnlocked);
		Assert.Equal ("1", Challenge ("Challenge-1").text_challengeNumber.text);
		Assert.False (Challenge ("Challenge-2").isUnlocked);
		Assert.True (Challenge ("Challenge-2").iconLocked.activeSelf);
		Assert.False (Challenge ("Challenge-1-1").button.gameObject.activeSelf);

		DataManager.TriggerLevelComplete ("Challenge-1");
		DataManager.SetChallengeProgress (2);
		// The reload makes the list read the completed level and progress 2 again from saved data.
		ReloadMenu ();
		ChallengeSelect first = Challenge ("Challenge-1"), side = Challenge ("Challenge-1-1");
		Assert.True (Challenge ("Challenge-2").isUnlocked);
		Assert.Equal (first.completedChallengeColor, first.button.GetComponent<Outline> ().effectColor);
		Assert.Equal (first.uncompletedChallengeColor, Challenge ("Challenge-2").text_challengeNumber.color);
		Assert.True (side.isUnlocked && side.button.gameObject.activeSelf);
		Assert.Equal ("1 - 1", side.text_challengeNumber.text);
	}

	[Fact]
	public void OpeningAnUnlockedChallengeFillsTheInfoPanelAndStoresTheSelection ()
	{
		Challenge ("Challenge-2").OpenInfoWindow ();
		Assert.Null (GameObject.Find ("UI-ChallengeInfo"));

		Challenge ("Challenge-1").OpenInfoWindow ();
		UIChallengeInfoPanel panel = Find<UIChallengeInfoPanel> ("UI-ChallengeInfo");
		Assert.Equal (new[] { "Canyon", "2", "Ability-Flare" }, new[] { panel.status_location.text, panel.status_waves.text, panel.status_reward.text });
		Assert.Equal (1, panel.cost);
		Assert.Equal (1, DataManager.GetChallengeIndex ());
		Assert.True (DataManager.IsMainChallenge ());
		Assert.Equal ("Challenge-1", DataManager.GetCurrentChallengeLevel ());

		DataManager.UnlockItem ("Ability-Flare");
		// DestroyImmediate takes the old panel out at once. With Destroy it would stay until the
		// end of the next frame, and Find could return it instead of the new one.
		Object.DestroyImmediate (panel.gameObject);
		Challenge ("Challenge-1").OpenInfoWindow ();
		Assert.Equal ("Reward claimed!", Find<UIChallengeInfoPanel> ("UI-ChallengeInfo").status_reward.text);

		Object.DestroyImmediate (GameObject.Find ("UI-ChallengeInfo"));
		Challenge ("Challenge-1").isCompleted = true;
		Frames (1);
		Challenge ("Challenge-1-1").OpenInfoWindow ();
		Assert.Equal ("- No reward", Find<UIChallengeInfoPanel> ("UI-ChallengeInfo").status_reward.text);
		Assert.False (DataManager.IsMainChallenge ());
		Assert.Equal (1, DataManager.GetSideChallengeIndex ());
	}

	[Fact]
	public void AcceptingSpendsTheCostAndLoadsTheChallengesStageOnlyWithEnoughEnergy ()
	{
		Find<CharacterSelection> ("Character-Blaze").SelectCharater ();
		Challenge ("Challenge-1").OpenInfoWindow ();
		Find<UIChallengeInfoPanel> ("UI-ChallengeInfo").AcceptChallenge ();
		// Energy starts full at 5 and the challenge costs 1, so 4 remain. The list is gone at once
		// because LoadScene unloads synchronously, and 200 frames let the stage bring in its first
		// wave.
		Assert.Equal (4, DataManager.GetGameEnergy ());
		Assert.Null (GameObject.Find ("ChallengeList"));
		Frames (200);
		StageController stage = Find<StageController> ("StageController");
		Assert.Equal ("Canyon", stage.challenge.sceneName);
		Assert.Equal (1, stage.enemyCount);
		Assert.NotNull (GameObject.Find ("Wave-1"));

		ReloadMenu ();
		DataManager.SetGameEnergy (0);
		Challenge ("Challenge-1").OpenInfoWindow ();
		Find<UIChallengeInfoPanel> ("UI-ChallengeInfo").AcceptChallenge ();
		Assert.Equal (0, DataManager.GetGameEnergy ());
		Assert.NotNull (GameObject.Find ("ChallengeList"));
		Assert.Null (GameObject.Find ("StageController"));
	}

	[Fact]
	public void ChallengeListScrollPositionIsSavedAndRestored ()
	{
		ScrollRect list = Find<ScrollRect> ("ChallengeList");
		Assert.Equal (new Vector2 (0, 0.5f), list.normalizedPosition);
		list.normalizedPosition = new Vector2 (0.25f, 0.75f);
		list.GetComponent<ChallengeListSavePosition> ().SavePosition ();
		ReloadMenu ();
		Assert.Equal (new Vector2 (0.25f, 0.75f), Find<ScrollRect> ("ChallengeList").normalizedPosition);
	}

	[Fact]
	public void SelectingACharacterStartsItAtLevelOneOnceAndKeepsItsStats ()
	{
		CharacterSelection blaze = Find<CharacterSelection> ("Character-Blaze"), frost = Find<CharacterSelection> ("Character-Frost");
		blaze.SelectCharater ();
		Assert.Equal (1, DataManager.GetStat (DataManager.level));
		Assert.Equal (DataManager.defaultExpToLevelUp, DataManager.GetStat (DataManager.expToLevelUp));
		DataManager.SetStat (DataManager.level, 5);

		frost.SelectCharater ();
		// Each character keeps its own stats: Frost starts at level 1, while Blaze's level 5 comes
		// back when Blaze is selected again.
		Assert.Equal (1, DataManager.GetStat (DataManager.level));
		Frames (1);
		Assert.Equal ("Select", blaze.buttonText.text);
		Assert.Equal ("Selected", frost.buttonText.text);
		blaze.SelectCharater ();
		Assert.Equal (5, DataManager.GetStat (DataManager.level));
	}

	[Fact]
	public void DeleteAllClearsProgressAndTheEnergyControllerKeepsRunning ()
	{
		DataManager.SetChallengeProgress (3);
		Find<CharacterSelection> ("Character-Blaze").DeleteAll ();
		Frames (2);
		Assert.Equal (1, DataManager.GetChallengeProgress ());
		// A timer text starting 29:5 shows a thirty-minute countdown begun only seconds before.
		Assert.StartsWith ("29:5", Find<Text> ("EnergyTimer").text);
	}

	[Fact]
	public void EnergyFillsOnFirstRunAndRefillsOnePointEveryThirtyMinutes ()
	{
		Assert.Equal (DataManager.maxGameEnergy, DataManager.GetGameEnergy ());
		Assert.Equal ("", Find<Text> ("EnergyTimer").text);
		DataManager.SetGameEnergy (2);
		PlayerPrefs.SetString ("lastEnergyFill", System.DateTime.Now.AddMinutes (-31).ToString ());
		// A fill time 31 minutes back gives one point (2 to 3) for the first thirty minutes. That
		// leaves 29 minutes less the seconds passed, shown as 28:5x, and the bar reads 3 of 5,
		// which is 0.6.
		Frames (3);
		Assert.Equal (3, DataManager.GetGameEnergy ());
		Assert.StartsWith ("28:5", Find<Text> ("EnergyTimer").text);
		Assert.Equal ("3/5", Find<Text> ("EnergyText").text);
		Assert.Equal (0.6f, Find<Image> ("EnergyBar").fillAmount);

		// a fill time saved under one region setting reads back under another
		CultureInfo region = CultureInfo.CurrentCulture;
		try {
			// Frames run under ko-KR and then en-US, so a fill time stored under one format has to
			// be read under the other, and the timer must still show a fresh countdown.
			CultureInfo.CurrentCulture = new CultureInfo ("ko-KR");
			DataManager.SetGameEnergy (5);
			Frames (1);
			CultureInfo.CurrentCulture = new CultureInfo ("en-US");
			DataManager.SetGameEnergy (4);
			Frames (2);
		} finally {
			CultureInfo.CurrentCulture = region;
		}
		Assert.StartsWith ("29:5", Find<Text> ("EnergyTimer").text);
	}

	[Fact]
	public void TotalPlayTimeCountsSavesEveryThreeSecondsAndShowsHours ()
	{
		// The constructor already built the menu; clearing and registering prefabs again lets the
		// saved play time be set before the menu starts counting.
		Engine.Clear ();
		Scenes.Prefabs ();
		DataManager.SetStat ("Total Game Time", 3598);
		Scenes.BuildMenu ();
		Frames (10, 0.25f);
		// Ten frames of 0.25 s are 2.5 s, under the three-second save period, so the stored value
		// is still 3598.
		Assert.Equal (3598, DataManager.GetStat ("Total Game Time"));
		Frames (2, 0.25f);
		// Twelve frames make 3 s, so 3598 + 3 = 3601 is saved and shown as 1:00:01, one hour and
		// one second.
		Assert.Equal (3601, DataManager.GetStat ("Total Game Time"));
		Assert.Equal ("1:00:01", Find<Text> ("PlayTimeText").text);
	}
}
