using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
// This script is used to assign commands to all advailabile player buttons

[RequireComponent(typeof(CharacterActions))]
public class PlayerControls : MonoBehaviour
{
	// initialize CharacterActions and StageController class
	private CharacterActions characterActions;
	/// <summary>
	/// Stays null in testing mode, so everything that reads it must null-check it first, as the
	/// icon update does.
	/// </summary>
	private StageController stageController;
	// variables required for managing double-tap input for char teleport 
	public int teleportTapTrigger;
	public float tapTimer;

	//START GAME LOGIC//
	void Start ()
	{
		// get CharacterActions class inside the player Game Obj
		characterActions = GetComponent<CharacterActions> ();
		// if its not in testing mode, do this
		if (!characterActions.testingMode) {
			// Needs an active object tagged GameController that carries a StageController, or this
			// line throws.
			stageController = GameObject.FindWithTag ("GameController").GetComponent<StageController> ();
		}
	}
	//END GAME LOGIC//--------------------

	//UPDATE GAME LOGIC//
	void Update ()
	{
		// if the gameover & scene cam isnt on, then do th following;
		if (!StageController.gameOver && !StageController.triggerEvent) { 
			// call ControlInputs function 
			ControlInputs ();
			// call ActionInputs Function
			ActionInputs ();
			// call UpdatePlayerInputButtonsIcons function
			UpdatePlayerInputButtonsIcons ();
		} else {
			// else reset to default values
			characterActions.hit = false;
			// While play is frozen, every action flag and both axes are cleared each frame, so no
			// stale input resumes when play continues.
			characterActions.teleportTriggered = false;
			characterActions.powerDashing = false; 
			characterActions.poweringUp = false; 
			characterActions.attacking = false;
			characterActions.blasting = false;
			characterActions.moving = false;
			characterActions.blocking = false;
			characterActions.inputX = 0; 
			characterActions.inputY = 0;
		}
		// if char is dead, do the following
		if (characterActions.dead) {
			// The dead check runs after the gameover branch, so gameOver is set on the frame death
			// is seen and input stops on the next frame.
			characterActions.characterStats.TriggerUIHub (false);
			// set gameover to true 
			StageController.gameOver = true;
		}
	}
	//END UPDATE GAME LOGIC//--------------------

	//CONTROLS LOGIS//
	// Controls for the player
	void ControlInputs ()
	{
		// if char isnt attacking/blasting/blocking do the following
		if (!characterActions.attacking && !characterActions.blasting && !characterActions.blocking) {
			// set inputX/inputY to customized controls below
			characterActions.inputX = CrossPlatformInputManager.GetAxis ("Horizontal") + Input.GetAxisRaw ("Horizontal");
			// Touch and keyboard axes are summed, so pressing both can give values up to 2 or down
			// to -2.
			characterActions.inputY = CrossPlatformInputManager.GetAxis ("Vertical") + Input.GetAxisRaw ("Vertical");
		} else {
			// else reset InputY / InputX to 0
			characterActions.inputX = 0;
			characterActions.inputY = 0;
		}
	}
	//END CONTROL LOGIC//--------------------

	//ACTION LOGIC//
	// Inputs for any available player based actions
	void ActionInputs ()
	{
		// if attack is pressed, do the following
		if (CrossPlatformInputManager.GetButtonDown ("Attack") || (Input.GetButtonDown ("Attack"))) { 
			// if rush attack is avaiable do the following
			if (characterActions.attacks.rushAttack != null) {
				// if the target is within the rush distance range
				if ((characterActions.TargetDistance () >= characterActions.attacks.rushAttack.rushDistanceReq && characterActions.TargetDistance () <= (characterActions.attacks.rushAttack.rushDistanceReq + 4))) {
					// Rush only fires when the target sits in a vertical band half its height
					// above and below its centre; with a scale y of 2 and a target at y 5, that
					// band is 4 to 6.
					if (transform.position.y < (characterActions.TargetPosition ().y + characterActions.target.localScale.y * 0.5f)) {
						if (transform.position.y > (characterActions.TargetPosition ().y - characterActions.target.localScale.y * 0.5f)) {
							characterActions.TriggerAttack (characterActions.attacks.rushAttack);
						} else {
							characterActions.TriggerAttack (characterActions.attacks.combo);
						}
					} else {
						characterActions.TriggerAttack (characterActions.attacks.combo);
					}
				} else {
					// Every failed rush condition falls back to the combo, so one attack press
					// always triggers an attack.
					characterActions.TriggerAttack (characterActions.attacks.combo);
				}
			} else {
				characterActions.TriggerAttack (characterActions.attacks.combo);
			}
			Debug.Log (characterActions.currentAttack);
		}

		// The same Blast button gives a small blast when standing and a big blast when moving.
		if (!characterActions.moving) {
			// small blast while standing still
			if (CrossPlatformInputManager.GetButtonDown ("Blast") || (Input.GetButtonDown ("Blast"))) { 
				characterActions.TriggerBlast (characterActions.attacks.smallBlast);
				Debug.Log (characterActions.currentBlast);
			}
		} else {
			if (CrossPlatformInputManager.GetButtonDown ("Blast") || (Input.GetButtonDown ("Blast"))) { 
				characterActions.TriggerBlast (characterActions.attacks.bigBlast);
				Debug.Log (characterActions.currentBlast);
			}
		}


		// start double tap timer if its past 0.5
		tapTimer -= Time.deltaTime;
		// if double tap is past time requirements, reset
		if (tapTimer <= 0) {
			// The counter resets once the half second window runs out, so two taps must land
			// within 0.5 seconds to teleport.
			teleportTapTrigger = 0;
		}

		// if block button is down
		if (CrossPlatformInputManager.GetButtonDown ("Block") || (Input.GetButtonDown ("Block"))) { 
			// The tap count is not cleared after a teleport, so a third quick tap inside the
			// window triggers another one.
			teleportTapTrigger ++; // increment tap trigger
			tapTimer = 0.5f; // start the double tap timer
			// if tap count is 2(pressed twice), trigger the teleport function
			if (teleportTapTrigger >= 2) { 
				characterActions.TriggerTeleport ();
			}
			// Blocking only starts when no attack or blast is running, but the teleport tap still
			// counts.
			if (!characterActions.attacking && !characterActions.blasting) {
				characterActions.blocking = true;
			}
		}
		if (CrossPlatformInputManager.GetButtonUp ("Block") || (Input.GetButtonUp ("Block"))) {
			characterActions.blocking = false;
			// if double tap goes past time limit, reset the tap trigger counter 
			if (tapTimer <= 0) {
				teleportTapTrigger = 0;
			}
		}
		//if Energy button is pressed down 
		if (CrossPlatformInputManager.GetButtonDown ("Energy") || (Input.GetButtonDown ("Energy"))) { 
			// if not attacking while energy is pressed, energy is called
			if (!characterActions.attacking && !characterActions.blasting) {
				// A single Energy press powers up when standing and power dashes when moving; the
				// dash is handled in the separate block below.
				if (characterActions.moving)
					characterActions.poweringUp = false;
				else
					characterActions.poweringUp = true;
			}
		}
		// if the energy button is up, stop recharging the energy
		if (CrossPlatformInputManager.GetButtonUp ("Energy") || (Input.GetButtonUp ("Energy"))) {
			// Releasing Energy clears both power up and power dash, whichever one was active.
			characterActions.poweringUp = false;
		}
		// if the energy button is pressed and the character is moving (ground/air)
		if (CrossPlatformInputManager.GetButtonDown ("Energy") || (Input.GetButtonDown ("Energy"))) {
			if (characterActions.moving) {
				// call the power dash function
				characterActions.TriggerPowerDash ();
			}
		}
		// if the energy button is released, turn off the powerdash 
		if (CrossPlatformInputManager.GetButtonUp ("Energy") || (Input.GetButtonUp ("Energy"))) {
			characterActions.powerDashing = false;
		}
	}
	//END ACTION LOGIC//--------------------

	// Update the ui with the corresponding ability icons
	void UpdatePlayerInputButtonsIcons ()
	{	// if the player battle UI is not set, no need to get process
		// Skipped in testing mode or when no input UI instance exists.
		if (stageController != null && stageController.UI_PlayerInputInstance != null) {
			//assign the playerinputUI to a variable for easy access
			UIPlayerControls UIUserControls = stageController.UI_PlayerInputInstance.GetComponent<UIPlayerControls> (); 

			if (characterActions.teleportTriggered) {
				UIUserControls.UpdateButtonNormalColor (UIUserControls.buttonBlock, UIUserControls.alternateColor);
			} else {
				// change the block button to its original color
				UIUserControls.UpdateButtonNormalColor (UIUserControls.buttonBlock, UIUserControls.defaultColor);
			}

			// if its a rush attack and its within a certain distance requirement
			if (characterActions.attacks.rushAttack != null) { 
				// These range and band checks match the ones in ActionInputs, so the icon shows
				// rush exactly when a press would rush.
				if (characterActions.TargetDistance () >= characterActions.attacks.rushAttack.rushDistanceReq && characterActions.TargetDistance () <= (characterActions.attacks.rushAttack.rushDistanceReq + 4)) {
					// and if the target is above the char
					if (transform.position.y < (characterActions.TargetPosition ().y + characterActions.target.localScale.y * 0.5f)) {
						// and if the target is below the char
						if (transform.position.y > (characterActions.TargetPosition ().y - characterActions.target.localScale.y * 0.5f)) { 
							// set the button to rush mode
							UIUserControls.iconAttack.sprite = UIUserControls.rushAttackIcon; 
							// change attack button color
							UIUserControls.UpdateButtonNormalColor (UIUserControls.buttonAttack, UIUserControls.alternateColor); 
						} else {
							// else change the attack icon back to default
							UIUserControls.iconAttack.sprite = UIUserControls.comboAttackIcon; 
							// change the attack button to its original color
							UIUserControls.UpdateButtonNormalColor (UIUserControls.buttonAttack, UIUserControls.defaultColor);
						}
					} else {
						// change the attack icon back to default
						UIUserControls.iconAttack.sprite = UIUserControls.comboAttackIcon; 
						// change the attack button to its original color
						UIUserControls.UpdateButtonNormalColor (UIUserControls.buttonAttack, UIUserControls.defaultColor);
					}
				} else {
					// change the attack icon back to default
					UIUserControls.iconAttack.sprite = UIUserControls.comboAttackIcon; 
					// change the attack button to its original color
					UIUserControls.UpdateButtonNormalColor (UIUserControls.buttonAttack, UIUserControls.defaultColor);
				}
			} else {
				// change the attack icon back to default
				UIUserControls.iconAttack.sprite = UIUserControls.comboAttackIcon; 
				// change the attack button to its original color
				UIUserControls.UpdateButtonNormalColor (UIUserControls.buttonAttack, UIUserControls.defaultColor);
			}

			// Like the Blast input, the blast and energy icons switch on the moving flag; a
			// missing ability shows the locked icon.
			if (!characterActions.moving) {
				if (characterActions.attacks.smallBlast != null) {
					UIUserControls.iconBlast.sprite = UIUserControls.smallBlastIcon; 
				} else {
					UIUserControls.iconBlast.sprite = UIUserControls.lockedAbilityIcon; 
				}
				// change the blast button color back to normal
				UIUserControls.UpdateButtonNormalColor (UIUserControls.buttonBlast, UIUserControls.defaultColor); 
				// change the energy button icon to power up
				UIUserControls.iconEnergy.sprite = UIUserControls.powerUpIcon; 
				// change the energy button to the its original color
				UIUserControls.UpdateButtonNormalColor (UIUserControls.buttonEnergy, UIUserControls.defaultColor);
			} else {
				if (characterActions.attacks.bigBlast != null) {
					// change the blast icon to big blast
					UIUserControls.iconBlast.sprite = UIUserControls.bigBlastIcon; 
				} else {
					UIUserControls.iconBlast.sprite = UIUserControls.lockedAbilityIcon; 
				}
				// change the blast button to its alt color
				UIUserControls.UpdateButtonNormalColor (UIUserControls.buttonBlast, UIUserControls.alternateColor); 
				// change the energy icon to power dash
				UIUserControls.iconEnergy.sprite = UIUserControls.powerDashIcon;
				// change the energy button to its alt color
				UIUserControls.UpdateButtonNormalColor (UIUserControls.buttonEnergy, UIUserControls.alternateColor);
			}
		}
	}
}
