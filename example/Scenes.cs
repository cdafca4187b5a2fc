/*
 * Builds every scene in code. Prefabs() makes inactive template objects, registers them with
 * Resources under the paths the game scripts load them by, and puts the menu and stage builders
 * into Engine.scenes under their scene names. The static fields effect, controls and infoPanel are
 * set in Prefabs and read later by Fighter, BuildStage and ChallengeButton, so Prefabs must run
 * before any fighter or scene is built. During a fight, FightFrame feeds the cross-platform input,
 * advances the engine one 0.02 s frame, then Animate fires the animation events that the animator
 * would send.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The engine's part: builds the menu and stage scenes and the prefabs they load (an inactive
/// object is a prefab), and plays the animator's and the touch buttons' part in a fight.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Each name yields both a Player-&lt;name&gt; prefab and a Character-&lt;name&gt; menu button,
	/// so adding a name here adds both.
	/// </summary>
	public static string[] characters = { "Blaze", "Frost" };
	/// <summary>
	/// These stay null until Prefabs runs; Fighter reads effect, BuildStage reads controls and
	/// ChallengeButton reads infoPanel.
	/// </summary>
	static GameObject effect, controls, infoPanel;

	/// <summary>
	/// Without a parent the object stays at the scene root.
	/// </summary>
	static GameObject Make (string name, Transform parent = null, string tag = "Untagged")
	{
		var go = new GameObject (name) { tag = tag };
		if (parent != null)
			go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// The returned component sits on a new object, so its gameObject is that object and not the
	/// parent.
	/// </summary>
	static T Add<T> (string name, Transform parent = null) where T : Component
	{
		return Make (name, parent).AddComponent<T> ();
	}

	/// <summary>
	/// It deactivates the object in place and returns the same object, so calls can be chained.
	/// </summary>
	static GameObject Prefab (GameObject go)
	{
		go.SetActive (false);
		return go;
	}

	// Registers every prefab under the Resources path the scripts load it by, and the scene builders.
	public static void Prefabs ()
	{
		// Each sound object is named Sfx-<sound> and is registered as Audio/Sfx-<sound>.
		foreach (string sound in new[] { "punchHit", "punchBlock", "powerDash", "teleport", "revertTransformation", "transformation" })
			Resources.Register ("Audio/Sfx-" + sound, Prefab (Add<AudioSource> ("Sfx-" + sound).gameObject));
		foreach (string particle in new[] { "Hit", "Block" })
			Resources.Register ("Effects/Particle-" + particle, Prefab (Add<ParticleSystem> ("Particle-" + particle).gameObject));
		// This one particle prefab is shared by teleports, transformations and the reward
		// explosion.
		effect = Prefab (Add<ParticleSystem> ("Effect").gameObject);

		// Every stage built later hands this same object to its StageController.
		controls = Prefab (Make ("UI-PlayerControls"));
		UIPlayerControls ui = controls.AddComponent<UIPlayerControls> ();
		ui.buttonAttack = Add<Button> ("Attack", controls.transform);
		ui.buttonBlast = Add<Button> ("Blast", controls.transform);
		ui.buttonBlock = Add<Button> ("Block", controls.transform);
		ui.buttonEnergy = Add<Button> ("Energy", controls.transform);
		ui.iconAttack = Add<Image> ("IconAttack", controls.transform);
		ui.iconBlast = Add<Image> ("IconBlast", controls.transform);
		ui.iconEnergy = Add<Image> ("IconEnergy", controls.transform);
		// The sprites carry nothing but a name, which is all that tells them apart.
		ui.comboAttackIcon = new Sprite { name = "combo" };
		ui.rushAttackIcon = new Sprite { name = "rush" };
		ui.smallBlastIcon = new Sprite { name = "smallBlast" };
		ui.bigBlastIcon = new Sprite { name = "bigBlast" };
		ui.powerUpIcon = new Sprite { name = "powerUp" };
		ui.powerDashIcon = new Sprite { name = "powerDash" };
		ui.lockedAbilityIcon = new Sprite { name = "locked" };
		ui.defaultColor = new Color (1, 1, 1);
		ui.alternateColor = new Color (1, 0.5f, 0);

		// This single panel is handed to every challenge button in the menu.
		infoPanel = Prefab (Make ("UI-ChallengeInfo"));
		UIChallengeInfoPanel panel = infoPanel.AddComponent<UIChallengeInfoPanel> ();
		panel.status_location = Add<Text> ("Location", infoPanel.transform);
		panel.status_waves = Add<Text> ("Waves", infoPanel.transform);
		panel.status_reward = Add<Text> ("Reward", infoPanel.transform);

		// Program.Play stops fighting as soon as an object named UI-GameOver exists, so this name
		// matters beyond Resources.
		GameObject gameOver = Prefab (Make ("UI-GameOver"));
		UIGameOver gameOverUI = gameOver.AddComponent<UIGameOver> ();
		gameOverUI.textOutcome = Add<Text> ("Outcome", gameOver.transform);
		// This is a plain object, because UIGameOver only switches its active state.
		gameOverUI.buttonNextChallenge = Make ("NextChallenge", gameOver.transform);
		Resources.Register ("UI/UI-GameOver", gameOver);

		foreach (string character in characters) {
			// The multipliers 1 and 1.5 give two forms: the base form, and one with 1.5 times the
			// power and speed.
			CharacterActions player = Fighter ("Player-" + character, "Player", 1, 1.5f);
			player.gameObject.AddComponent<PlayerControls> ();
			// This is set after Fighter, so it replaces the CharacterStats default of 100 for
			// players only.
			player.characterStats.baseHealth = 300;
			Resources.Register ("Characters/Player Characters/Player-" + character, player.gameObject);
		}

		GameObject reward = Prefab (Make ("RewardDrop"));
		RewardDrop drop = reward.AddComponent<RewardDrop> ();
		drop.explosionGfx = effect;
		// This loads the sound registered by the loop above, so it must come after that loop.
		drop.pickUpSfx = Resources.Load ("Audio/Sfx-punchHit") as GameObject;
		Add<ParticleSystem> ("Sparkle", reward.transform);

		// The enemy count per wave is w + 1 for the first two waves, so wave 1 has one enemy and
		// wave 2 has two. Wave 3 holds only the boss.
		GameObject[] waves = new GameObject[3];
		for (int w = 0; w < 3; w++) {
			waves [w] = Prefab (Make ("Wave-" + (w + 1)));
			// the third wave is a boss with one transformation stage
			for (int e = 0; e < (w == 2 ? 1 : w + 1); e++) {
				// The boss gets the multipliers 1 and 2, so its second form doubles its power and
				// speed.
				CharacterActions enemy = w == 2 ? Fighter ("Boss", "Enemy", 1, 2) : Fighter ("Enemy-" + (e + 1), "Enemy", 1);
				enemy.transform.parent = waves [w].transform;
				// The enemy is activated while its wave stays inactive. It therefore becomes live
				// only when the wave prefab is instantiated.
				enemy.gameObject.SetActive (true);
				// Enemies stand at x = 5, 7, … to the right of the player's spawn point at x = -5.
				enemy.transform.position = new Vector3 (5 + 2 * e, 0, 0);
				EnemyAI enemyAI = enemy.GetComponent<EnemyAI> ();
				enemyAI.rewardDrop = reward;
				enemyAI.transformationEvent = w == 2;
			}
		}
		// DataManager.challengeMaxNumber counts Challenge-1 and Challenge-2, then stops at the
		// missing Challenge-3, giving 2. Challenge-1-1 is never counted, so it acts as a side
		// challenge that reuses wave 1.
		Challenge ("Challenge-1", "Canyon", Make ("Ability-Flare"), waves [0], waves [1]);
		Challenge ("Challenge-2", "Volcano", null, waves [2]);
		Challenge ("Challenge-1-1", "Canyon", null, waves [0]);
		Engine.scenes [UIGameOver.menuScene] = BuildMenu;
	}

	static void Challenge (string name, string sceneName, GameObject unlockable, params GameObject[] waves)
	{
		Challenge challenge = Add<Challenge> (name);
		challenge.sceneName = sceneName;
		challenge.unlockable = unlockable;
		challenge.waves = waves;
		// The challenge is deactivated only after its fields are set, and its unlockable is kept
		// inactive like any prefab.
		Prefab (challenge.gameObject);
		if (unlockable != null)
			Prefab (unlockable);
		Resources.Register ("Challenges/" + name, challenge.gameObject);
		// Every scene name maps to the same BuildStage, so the stage layout never depends on the
		// scene name.
		Engine.scenes [sceneName] = BuildStage;
	}

	// A fighter with its attacks, blasts, hub and forms; each form multiplies its power.
	public static CharacterActions Fighter (string name, string tag, params float[] formMultipliers)
	{
		// The tag is fixed here and decides below whether the fighter gets EnemyAI and the
		// player-only moves.
		GameObject fighter = Prefab (Make (name, null, tag));
		CharacterActions actions = fighter.AddComponent<CharacterActions> ();
		fighter.AddComponent<AudioSource> ();
		if (tag == "Enemy")
			fighter.AddComponent<EnemyAI> ();
		actions.teleportGfx = effect;
		actions.characterStats = fighter.GetComponent<CharacterStats> ();
		// This is half of the CharacterStats default energy of 100, so energyLevel starts at 0.5.
		actions.characterStats.curEnergy = 50;
		// CharacterStats.Update writes the name, health and energy into this Text every frame.
		actions.characterStats.UIHub = Add<Text> ("Hub", fighter.transform).gameObject;
		CharacterAttacks attacks = fighter.GetComponent<CharacterAttacks> ();
		attacks.combo = Add<PhysicalAttack> ("Combo", fighter.transform);
		// Enemies get only the combo, which is also the only move EnemyAI uses.
		if (tag == "Player") {
			attacks.rushAttack = Add<PhysicalAttack> ("Rush", fighter.transform);
			attacks.avoidAttack = Add<PhysicalAttack> ("Avoid", fighter.transform);
			attacks.smallBlast = Blast ("SmallBlast", 10);
			attacks.bigBlast = Blast ("BigBlast", 30);
		}
		actions.forms = new List<TransformationAbility> ();
		for (int level = 0; level < formMultipliers.Length; level++) {
			// Each form is a child object with its own Animator.
			TransformationAbility form = Add<TransformationAbility> ("Form-" + level, fighter.transform);
			form.gameObject.AddComponent<Animator> ();
			form.transformationName = name + " form " + level;
			// Power and speed share one multiplier, so the boss's form 1 doubles both.
			form.formPowerLevelMultiplier = formMultipliers [level];
			form.formSpeedMultiplier = formMultipliers [level];
			form.formCost = 5;
			form.blastPivot = Make ("Pivot", form.transform).transform;
			form.blastPivot.localPosition = new Vector3 (0, 0, 1);
			form.auraNormal = Add<ParticleSystem> ("AuraNormal", form.transform);
			form.auraPowerUp = Add<ParticleSystem> ("AuraPowerUp", form.transform);
			form.auraPowerDash = Add<ParticleSystem> ("AuraPowerDash", form.transform);
			form.transformationEffect = effect;
			// Only the first form starts active.
			form.gameObject.SetActive (level == 0);
			actions.forms.Add (form);
		}
		// formMultipliers must hold at least one value; with none, forms[0] throws.
		actions.baseForm = actions.forms [0];
		return actions;
	}

	/// <summary>
	/// A blast is a separate root prefab, not a child of the fighter. Its blastAnimation equals its
	/// name, and Animate uses that name as the animator bool.
	/// </summary>
	static EnergyAttack Blast (string name, float cost)
	{
		EnergyAttack blast = Add<EnergyAttack> (name);
		blast.blastAnimation = name;
		blast.blastCost = cost;
		Prefab (blast.gameObject);
		return blast;
	}

	// The menu: character buttons, the challenge list, the energy and play-time controllers.
	public static void BuildMenu ()
	{
		// This controller pair runs the logic, while the pair below, with isUI set, drives the
		// on-screen display.
		GameObject controller = Make ("GameTimeController", null, "TotalGameTime");
		controller.AddComponent<PlaytimeEnergySystem> ();
		controller.AddComponent<TotalGameTime> ();
		PlaytimeEnergySystem energyUI = Add<PlaytimeEnergySystem> ("EnergyUI");
		energyUI.isUI = true;
		energyUI.energyBar = Add<Image> ("EnergyBar", energyUI.transform);
		energyUI.energyBarText = Add<Text> ("EnergyText", energyUI.transform);
		energyUI.timer = Add<Text> ("EnergyTimer", energyUI.transform);
		TotalGameTime timeUI = Add<TotalGameTime> ("PlayTimeUI");
		timeUI.isUI = true;
		timeUI.textTotalGameTime = Add<Text> ("PlayTimeText", timeUI.transform);

		foreach (string character in characters) {
			CharacterSelection selection = Add<CharacterSelection> ("Character-" + character);
			selection.characterName = character;
			selection.buttonText = Add<Text> ("Label", selection.transform);
		}

		ScrollRect list = Add<ScrollRect> ("ChallengeList");
		// The saver's thisScrollRect points back at the list that holds it.
		list.gameObject.AddComponent<ChallengeListSavePosition> ().thisScrollRect = list;
		ChallengeButton ("Challenge-1", 1, null);
		ChallengeButton ("Challenge-2", 2, null);
		// Challenge-1-1 takes the Challenge-1 button as its parent by name lookup, so it must
		// follow the line that creates that button.
		ChallengeButton ("Challenge-1-1", 1, GameObject.Find ("Challenge-1"));
	}

	static void ChallengeButton (string name, int index, GameObject parent)
	{
		// The ChallengeList is found by name, so BuildMenu must create it before any button is
		// made.
		ChallengeSelect select = Add<ChallengeSelect> (name, GameObject.Find ("ChallengeList").transform);
		select.challengeIndex = index;
		select.parent = parent;
		// A button with no parent is a main challenge; a side challenge names its main one as
		// parent.
		select.isMainChallenge = parent == null;
		select.completedChallengeColor = new Color (1, 0.8f, 0);
		select.uncompletedChallengeColor = new Color (1, 1, 1);
		select.iconLocked = Make ("Locked", select.transform);
		select.text_challengeNumber = Add<Text> ("Number", select.transform);
		select.button = Add<Button> ("Button", select.transform);
		select.button.gameObject.AddComponent<Outline> ();
		select.challangeInfoPanel = infoPanel;
	}

	// The stage: its controller, borders, spawn point, UI, the ad stand-in, an achievement and water.
	public static void BuildStage ()
	{
		// EnemyAI finds the StageController through the GameController tag in its Start, so that
		// tag is required.
		StageController stage = Make ("StageController", null, "GameController").AddComponent<StageController> ();
		stage.UI_PlayerInput = controls;
		stage.UI_stageController = Make ("UI-Stage");
		stage.playerSpawnPoint = Make ("SpawnPoint").transform;
		// The spawn point sits at x = -5, inside walls at x = ±15, with the sky at y = 12.
		stage.playerSpawnPoint.position = new Vector3 (-5, 0, 0);
		stage.sky = Make ("Sky");
		stage.sky.transform.position = new Vector3 (0, 12, 0);
		stage.floor = Make ("Floor");
		stage.wallLeft = Make ("WallLeft");
		stage.wallLeft.transform.position = new Vector3 (-15, 0, 0);
		stage.wallRight = Make ("WallRight");
		stage.wallRight.transform.position = new Vector3 (15, 0, 0);
		stage.achievement = Add<AchievementController> ("Achievement-FirstVictory");
		Make ("AdsController", null, "AdsController").AddComponent<AdsController> ();
		WaterAnimation water = Make ("Water").AddComponent<WaterAnimation> ();
		water.gameObject.AddComponent<Renderer> ();
		water.flowMainLayerX = 0.2f;
		water.flowSecondLayerY = 0.1f;
	}

	// One frame of a fight: the touch buttons take the player to its target and attack, then the
	// animator's part sends each attack's hit event and moves to its end state.
	public static void FightFrame ()
	{
		GameObject playerObject = GameObject.FindWithTag ("Player");
		if (playerObject != null && !StageController.gameOver) {
			CharacterActions player = playerObject.GetComponent<CharacterActions> ();
			// With the player at -5 and an enemy at 5, the distance is 10, above the combo's
			// default range of 1.5. The player is then not near and walks along the x part of
			// TargetDirection.
			bool near = player.target == null || player.TargetDistance () <= player.attacks.combo.attackRange;
			CrossPlatformInputManager.SetAxis ("Horizontal", near ? 0 : player.TargetDirection ().x);
			// Attack is pressed only on frames whose count divides by 5, and only within range of
			// a target.
			if (player.target != null && near && Time.frameCount % 5 == 0)
				CrossPlatformInputManager.SetButtonDown ("Attack");
		}
		// The input is set before the frame so scripts read it during that frame. Animate runs
		// after it so it sees the attacking state the frame set.
		Engine.Frame (0.02f);
		Animate ();
	}

	public static void Animate ()
	{
		foreach (string tag in new[] { "Player", "Enemy" }) {
			foreach (GameObject fighter in GameObject.FindGameObjectsWithTag (tag)) {
				CharacterActions actions = fighter.GetComponent<CharacterActions> ();
				// A fighter without an animator controller gets no events.
				Animator animator = actions.animController;
				if (animator == null)
					continue;
				// The move is the current attack's object name, such as Combo, or the blast's
				// blastAnimation, such as SmallBlast; it is null when neither is running.
				string move = actions.attacking ? actions.currentAttack.name : actions.blasting ? actions.currentBlast.blastAnimation : null;
				if (move == null) {
					animator.Play ("Idle");
				} else if (animator.GetBool (move) && !animator.GetCurrentAnimatorStateInfo (0).IsName (move + "_final")) {
					if (actions.attacking) {
						animator.gameObject.SendMessage ("AttackHit", 1f);
					} else {
						// InitBlastType is sent before ReleaseBlast.
						animator.gameObject.SendMessage ("InitBlastType");
						animator.gameObject.SendMessage ("ReleaseBlast");
					}
					animator.Play (move + "_final");
				}
			}
		}
	}
}
