/*
 * Drives the fight through touch input and the engine's frame loop, then reads the fighters'
 * stats, their chosen moves and objects found by name. xUnit builds a new instance for each test,
 * so each test gets a cleared engine and a freshly staged fight. Presses go through Press because
 * a button set down shows only in the next frame. Positions are written straight to the transform
 * to put the player inside or outside a move's range.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

// The fight: the player against the first wave's enemy, whose AI is off so that only the test acts.
public class FighterTests : GameTest
{
	CharacterActions player, enemy;

	public FighterTests ()
	{
		Stage ();
		player = Fighter ("Player");
		enemy = Fighter ("Enemy");
		// Frame skips Update for a disabled behaviour, so from here on the enemy moves or attacks
		// only when a test calls it.
		enemy.GetComponent<EnemyAI> ().enabled = false;
	}

	static void Press (string button)
	{
		// The press is stored for frameCount + 1, so the single frame run next is the only one in
		// which GetButtonDown reports it.
		CrossPlatformInputManager.SetButtonDown (button);
		Frames (1);
	}

	// the animator plays the current move to its end, the next frame ends it, then back to idle
	static void PlayMove ()
	{
		Scenes.Animate ();
		Frames (1);
		Scenes.Animate ();
	}

	[Fact]
	public void TouchInputMovesAndAttackGivesTheComboOrTheRushInItsBand ()
	{
		CrossPlatformInputManager.SetAxis ("Horizontal", 1);
		Frames (10);
		Assert.True (player.transform.position.x > -4.5f);
		CrossPlatformInputManager.SetAxis ("Horizontal", 0);
		Frames (1);

		// At x = -5 an attack starts the combo and at x = -1 it starts the rush. Lifted to y = 2
		// at that same x, it starts the combo again.
		player.transform.position = new Vector3 (-5, 0, 0);
		Press ("Attack");
		Assert.Same (player.attacks.combo, player.currentAttack);
		PlayMove ();
		player.transform.position = new Vector3 (-1, 0, 0);
		Frames (1);
		Press ("Attack");
		Assert.Same (player.attacks.rushAttack, player.currentAttack);
		PlayMove ();
		player.transform.position = new Vector3 (-1, 2, 0);
		Frames (1);
		Press ("Attack");
		Assert.Same (player.attacks.combo, player.currentAttack);
	}

	[Fact]
	public void MeleeHitDamagesAnUnguardedTargetAndABlockingOneGainsEnergyInstead ()
	{
		player.transform.position = new Vector3 (3, 0, 0);
		long health = enemy.characterStats.curHealth;
		Press ("Attack");
		PlayMove ();
		Assert.True (enemy.characterStats.curHealth < health);
		Assert.NotNull (GameObject.Find ("Sfx-punchHit"));

		enemy.blocking = true;
		health = enemy.characterStats.curHealth;
		float energy = enemy.characterStats.curEnergy;
		Press ("Attack");
		PlayMove ();
		Assert.Equal (health, enemy.characterStats.curHealth);
		// A blocked hit costs no health and adds exactly 2.5 energy to the blocker.
		Assert.Equal (energy + 2.5f, enemy.characterStats.curEnergy);
	}

	[Fact]
	public void MeleeDamageIsCriticalWithoutDefenceOrReducedByDefenceToAtLeastOne ()
	{
		player.transform.position = new Vector3 (3, 0, 0);
		player.characterStats.criticalChance = 100;
		enemy.characterStats.curDefense = 100;
		long health = enemy.characterStats.curHealth;
		Press ("Attack");
		PlayMove ();
		long damage = health - enemy.characterStats.curHealth;
		// With criticalChance 100 every hit is critical, and a critical ignores the 100 defence,
		// so the damage lands between 10 and 15.
		Assert.InRange (damage, 10, 15);

		player.characterStats.criticalChance = 0;
		health = enemy.characterStats.curHealth;
		Frames (10);
		Press ("Attack");
		PlayMove ();
		// With no critical, the 100 defence cuts the hit down to the floor of 1 damage.
		Assert.Equal (1, health - enemy.characterStats.curHealth);
	}

	[Fact]
	public void BlastIsSmallStandingAndBigMovingPaysItsCostAndDamagesTheTarget ()
	{
		long health = enemy.characterStats.curHealth;
		Press ("Blast");
		Assert.Same (player.attacks.smallBlast, player.currentBlast);
		PlayMove ();
		Assert.Equal (40, player.characterStats.curEnergy);
		Frames (60);
		Assert.True (enemy.characterStats.curHealth < health);
		Assert.Null (GameObject.Find ("SmallBlast"));

		CrossPlatformInputManager.SetAxis ("Horizontal", -1);
		Frames (2);
		Press ("Blast");
		Assert.Same (player.attacks.bigBlast, player.currentBlast);
		PlayMove ();
		// The big blast takes the energy from 40 down to 10, a cost of 30. The next blast is then
		// refused, and a Not enough energy message object appears.
		Assert.Equal (10, player.characterStats.curEnergy);
		Frames (1);
		Press ("Blast");
		Assert.NotNull (GameObject.Find ("Not enough energy"));
	}

	[Fact]
	public void DoubleTapBlockOpensTheTeleportWindowAndAHitTeleportsIntoTheCounterattack ()
	{
		Press ("Block");
		Press ("Block");
		Assert.True (player.teleportTriggered);
		CrossPlatformInputManager.SetButtonUp ("Block");
		Frames (1);

		// behind the enemy, which faces it; the enemy's hit lands inside the window
		player.transform.position = new Vector3 (7, 0, 0);
		Frames (1);
		enemy.TriggerAttack (enemy.attacks.combo);
		Frames (1);
		PlayMove ();
		// The hit teleports the player from x = 7 to x = 3.5, compared to two decimal places.
		Assert.Equal (3.5f, player.transform.position.x, 2);
		Assert.Same (player.attacks.avoidAttack, player.currentAttack);
		Assert.False (player.teleportTriggered);
	}

	[Fact]
	public void HoldingEnergyPowersUpTransformsAtFullEnergyDrainsAndReverts ()
	{
		float attackPower = player.characterStats.attackPower;
		Press ("Energy");
		Assert.True (player.poweringUp);
		// the power-up aura takes the normal aura's colour, half transparent
		Assert.Equal (125, ((Color32)player.baseForm.auraPowerUp.startColor).a);
		// Two hundred frames of 0.02 s are 4 s of game time, enough to fill the energy and reach
		// transformation level 1, which multiplies attack power and health by 1.5.
		Frames (200);
		Assert.Equal (1, player.transformationLevel);
		Assert.Equal (attackPower * 1.5f, player.characterStats.attackPower);
		Assert.Equal ((long)(player.characterStats.baseHealth * 1.5f), player.characterStats.health);

		CrossPlatformInputManager.SetButtonUp ("Energy");
		Frames (200);
		Assert.InRange (player.characterStats.curEnergy, 80, 95);
		player.characterStats.curEnergy = 1;
		Frames (20);
		// Energy set to 1 runs out within 20 frames, and the form reverts to level 0 with the old
		// attack power.
		Assert.Equal (0, player.transformationLevel);
		Assert.Equal (attackPower, player.characterStats.attackPower);

		player.characterStats.curEnergy = 50;
		CrossPlatformInputManager.SetAxis ("Horizontal", -1);
		Frames (2);
		Press ("Energy");
		Assert.True (player.powerDashing);
		Frames (50);
		// Holding Energy while moving starts a power dash, and 50 frames (1 s) spend about 10 of
		// the 50 energy.
		Assert.InRange (player.characterStats.curEnergy, 39, 41);
	}

	[Fact]
	public void ControlIconsAndColoursFollowRushRangeMovingAndLockedMoves ()
	{
		UIPlayerControls ui = Find<UIPlayerControls> ("UI-PlayerControls");
		Assert.Same (ui.comboAttackIcon, ui.iconAttack.sprite);
		Assert.Same (ui.smallBlastIcon, ui.iconBlast.sprite);
		Assert.Same (ui.powerUpIcon, ui.iconEnergy.sprite);

		player.transform.position = new Vector3 (-1, 0, 0);
		Frames (2);
		Assert.Same (ui.rushAttackIcon, ui.iconAttack.sprite);
		Assert.Equal (ui.alternateColor, ui.buttonAttack.colors.normalColor);

		player.attacks.bigBlast = null;
		CrossPlatformInputManager.SetAxis ("Horizontal", -1);
		Frames (2);
		Assert.Same (ui.lockedAbilityIcon, ui.iconBlast.sprite);
		Assert.Same (ui.powerDashIcon, ui.iconEnergy.sprite);
		Assert.Equal (ui.alternateColor, ui.buttonEnergy.colors.normalColor);
	}

	[Fact]
	public void AFighterAtZeroHealthDiesAndThePlayersDeathEndsTheStage ()
	{
		enemy.characterStats.curHealth = 0;
		Frames (1);
		Assert.True (enemy.dead);
		Assert.False (StageController.gameOver);
		player.characterStats.curHealth = 0;
		Frames (2);
		Assert.True (player.dead);
		Assert.True (StageController.gameOver);
	}
}
