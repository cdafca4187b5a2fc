/*
 * Drives the stage scene frame by frame through the GameTest helpers and checks how it plays out:
 * waves spawning, winning and losing, moving to the next challenge, pausing, reward drops, boss
 * transformation and water scrolling. Each test advances a fixed number of frames, then finds
 * scene objects by name or tag and reads saved values back through DataManager. The static flags
 * StageController.gameOver and triggerEvent are read between frames, so each assertion depends on
 * how many frames ran before it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

// The stage: waves, outcome, pause, rewards, the boss and the water.
public class StageTests : GameTest
{
	/// <summary>
	/// Runs fight frames until the stage reports game over, capped at 5000, so a stage that never
	/// ends stops the loop instead of hanging; callers then check the outcome themselves.
	/// </summary>
	static void PlayUntilGameOver ()
	{
		for (int i = 0; i < 5000 && !StageController.gameOver; i++)
			Scenes.FightFrame ();
	}

	[Fact]
	public void StageSpawnsWavesInTurnAndAWinRecordsProgressOnlyOnTheFurthestChallenge ()
	{
		// The challenge must be set before Stage () so that the stage loads Challenge-1.
		DataManager.SetCurrentChallengeLevel ("Challenge-1");
		StageController stage = Stage ();
		Assert.NotNull (GameObject.Find ("Player-Blaze"));
		Assert.Equal (1, stage.enemyCount);
		Frames (200);
		// After 200 frames only one enemy exists, so later waves wait for the current one to be
		// cleared.
		Assert.Single (GameObject.FindGameObjectsWithTag ("Enemy"));

		PlayUntilGameOver ();
		Assert.True (stage.success);
		Assert.Equal (3, GameObject.FindGameObjectsWithTag ("Enemy").Length);
		Assert.NotNull (GameObject.Find ("Complete"));
		Assert.NotNull (GameObject.Find ("Ability unlocked!"));
		Frames (100);
		Assert.Equal ("Challenge complete", Find<Text> ("Outcome").text);
		Assert.NotNull (GameObject.Find ("NextChallenge"));
		Assert.Equal (1, Find<AdsController> ("AdsController").shown);
		Assert.True (DataManager.IsChallengeComplete ("Challenge-1"));
		Assert.True (DataManager.IsItemUnlocked ("Ability-Flare"));
		Assert.True (DataManager.IsItemUnlocked ("Achievement-FirstVictory"));
		// A first win raises progress from 1 to 2, the same value the failed stage leaves at 1.
		Assert.Equal (2, DataManager.GetChallengeProgress ());

		// Replaying the cleared Challenge-1 shows no unlock message and leaves progress at 2,
		// because it is no longer the furthest challenge.
		SceneManager.LoadScene ("Stage");
		Stage ();
		PlayUntilGameOver ();
		Assert.Null (GameObject.Find ("Ability unlocked!"));
		Assert.Equal (2, DataManager.GetChallengeProgress ());
	}

	[Fact]
	public void NextChallengeAfterAWinStartsChallengeTwoAndTheMenuButtonReturnsToTheMenu ()
	{
		SceneManager.LoadScene (UIGameOver.menuScene);
		Frames (1);
		Find<CharacterSelection> ("Character-Blaze").SelectCharater ();
		Find<ChallengeSelect> ("Challenge-1").OpenInfoWindow ();
		Find<UIChallengeInfoPanel> ("UI-ChallengeInfo").AcceptChallenge ();
		Frames (200);
		PlayUntilGameOver ();
		Frames (100);

		// With zero energy, both NextChallenge calls leave the finished stage and its outcome text
		// in place and energy stays at 0.
		DataManager.SetGameEnergy (0);
		Find<UIGameOver> ("UI-GameOver").NextChallenge ();
		Find<UIGameOver> ("UI-GameOver").NextChallenge ();
		Assert.Equal (0, DataManager.GetGameEnergy ());
		Assert.NotNull (GameObject.Find ("StageController"));
		Assert.Equal ("Challenge complete", Find<Text> ("Outcome").text);

		// One unit of energy is enough: the call spends it (1 to 0) and switches to Challenge-2.
		DataManager.AddEnergy (1);
		Find<UIGameOver> ("UI-GameOver").NextChallenge ();
		Assert.Equal (0, DataManager.GetGameEnergy ());
		Assert.Equal ("Challenge-2", DataManager.GetCurrentChallengeLevel ());
		Frames (200);
		Assert.Equal ("Volcano", Find<StageController> ("StageController").challenge.sceneName);
		Assert.NotNull (GameObject.Find ("Boss"));

		PlayUntilGameOver ();
		Frames (100);
		Find<UIGameOver> ("UI-GameOver").BackToMenu ();
		Frames (1);
		Assert.Null (GameObject.Find ("StageController"));
		Assert.True (Find<ChallengeSelect> ("Challenge-2").isUnlocked);
		// The menu shows the energy left from the spent unit as 0 out of 5.
		Assert.Equal ("0/5", Find<Text> ("EnergyText").text);
	}

	[Fact]
	public void PlayersDeathFailsTheStageWithoutProgress ()
	{
		StageController stage = Stage ();
		// Setting health to zero directly is enough for the stage to show Failed within 3 frames.
		Fighter ("Player").characterStats.curHealth = 0;
		Frames (3);
		Assert.NotNull (GameObject.Find ("Failed"));
		Frames (100);
		Assert.False (stage.success);
		Assert.Equal ("Challenge failed", Find<Text> ("Outcome").text);
		Assert.Null (GameObject.Find ("NextChallenge"));
		Assert.Equal (1, DataManager.GetChallengeProgress ());
	}

	[Fact]
	public void PauseStopsTimersAndRemovesTheTouchControlsUntilContinue ()
	{
		StageController stage = Stage ();
		Vector3 enemyPosition = Fighter ("Enemy").transform.position;
		stage.PauseGame ();
		Frames (50);
		// The enemy's x position does not change while paused, so its movement stops.
		Assert.Equal (enemyPosition.x, Fighter ("Enemy").transform.position.x);
		Assert.Null (GameObject.Find ("UI-PlayerControls"));
		Assert.Null (GameObject.Find ("UI-Stage"));

		stage.ContinueGame ();
		Frames (5);
		Assert.NotNull (GameObject.Find ("UI-PlayerControls"));
		Assert.NotNull (GameObject.Find ("UI-Stage"));
		// After continuing, the enemy moves toward smaller x within 5 frames.
		Assert.True (Fighter ("Enemy").transform.position.x < enemyPosition.x);
	}

	[Fact]
	public void AKilledEnemyDropsARewardThatHomesToThePlayerUntilTheStageEnds ()
	{
		Stage ();
		CharacterActions player = Fighter ("Player");
		Fighter ("Enemy").characterStats.curHealth = 0;
		Frames (3);
		Assert.NotNull (GameObject.Find ("RewardDrop"));
		Frames (100);
		Assert.Null (GameObject.Find ("RewardDrop"));
		// The collected drop adds one power point to the character and to both saved stats.
		Assert.Equal (1, player.characterStats.powerPoints);
		Assert.Equal (1, DataManager.GetStat (DataManager.powerPoints));
		Assert.Equal (1, DataManager.GetStat (DataManager.powerPointsPool));

		Frames (100);
		player.characterStats.curHealth = 0;
		Frames (3);
		// The player dies first, so these kills happen after the stage has ended and must not
		// leave a drop.
		foreach (GameObject enemy in GameObject.FindGameObjectsWithTag ("Enemy"))
			enemy.GetComponent<CharacterStats> ().curHealth = 0;
		Frames (3);
		Assert.Null (GameObject.Find ("RewardDrop"));
	}

	[Fact]
	public void ABossTransformsAtZeroHealthFreezingInputAndDiesWhenNoStageIsLeft ()
	{
		Stage (2);
		CharacterActions boss = Fighter ("Enemy"), player = Fighter ("Player");
		Assert.Equal (1, boss.GetComponent<EnemyAI> ().numberOfTransformationStages);
		boss.characterStats.curHealth = 0;
		// The horizontal axis is held at 1 throughout; player.inputX reads 0 while triggerEvent is
		// set and 1 once it clears.
		CrossPlatformInputManager.SetAxis ("Horizontal", 1);
		Frames (2);
		Assert.True (StageController.triggerEvent);
		Assert.Equal (0, player.inputX);
		Frames (200);
		Assert.False (boss.dead);
		Assert.Equal (1, boss.transformationLevel);
		// Transforming restores the boss to full health instead of killing it.
		Assert.Equal (boss.characterStats.health, boss.characterStats.curHealth);
		Frames (100);
		Assert.False (StageController.triggerEvent);
		Assert.Equal (1, player.inputX);

		// With its one transformation used, a second zero-health kill makes the boss dead.
		boss.characterStats.curHealth = 0;
		Frames (2);
		Assert.True (boss.dead);
	}

	[Fact]
	public void WaterLayersScrollAtHalfTheirFlowPerSecond ()
	{
		Stage ();
		WaterAnimation water = Find<WaterAnimation> ("Water");
		Material material = water.GetComponent<Renderer> ().material;
		float mainX = material.GetTextureOffset ("_MainTex").x, secondY = material.GetTextureOffset ("_DetailAlbedoMap").y;
		Frames (50);
		// After 50 frames each offset has moved by half its flow value, to 3 decimal places; for
		// example, flowMainLayerX 0.2 shifts the x offset by 0.1.
		Assert.Equal (water.flowMainLayerX / 2, material.GetTextureOffset ("_MainTex").x - mainX, 3);
		Assert.Equal (water.flowSecondLayerY / 2, material.GetTextureOffset ("_DetailAlbedoMap").y - secondY, 3);
	}
}
