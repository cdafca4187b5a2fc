using UnityEngine;

/// <summary>
/// Drives an enemy: it counts itself into the stage, fights the player, transforms as a boss and
/// drops its reward when it dies.
/// </summary>
[RequireComponent(typeof(CharacterActions))]
public class EnemyAI : MonoBehaviour
{
	public bool transformationEvent; // a boss that transforms at 0 health while stages are left
	public int numberOfTransformationStages;
	public bool transformationState;
	public GameObject rewardDrop;
	public float attackDelay = 1f;

	CharacterActions characterActions;
	StageController stageController;
	float attackTimer;
	bool countedOut;

	void Start ()
	{
		characterActions = GetComponent<CharacterActions> ();
		stageController = GameObject.FindWithTag ("GameController").GetComponent<StageController> ();
		stageController.enemyCount++;
	}

	void Update ()
	{
		if (characterActions.dead) {
			// counted out once; the reward drops unless the stage has ended
			if (!countedOut) {
				countedOut = true;
				stageController.enemyCount--;
				if (!DataManager.rewardDeactivate) {
					GameObject drop = Instantiate (rewardDrop);
					drop.transform.position = transform.position;
				}
			}
			return;
		}
		if (transformationEvent && numberOfTransformationStages > 0 && characterActions.characterStats.curHealth <= 0) {
			// CharacterActions finishes the transformation once the power up fills the energy
			transformationState = true;
			StageController.triggerEvent = true;
		}
		characterActions.inputX = 0;
		characterActions.inputY = 0;
		if (transformationState) {
			characterActions.poweringUp = true;
		} else if (!StageController.gameOver && !StageController.triggerEvent) {
			Fight ();
		}
	}

	// moves toward the target and attacks with the combo within its range, as PlayerControls
	// drives the player
	void Fight ()
	{
		attackTimer -= Time.deltaTime;
		if (characterActions.target == null || characterActions.attacking || characterActions.blasting) {
			return;
		}
		if (characterActions.TargetDistance () > characterActions.attacks.combo.attackRange) {
			Vector3 direction = characterActions.TargetDirection ();
			characterActions.inputX = direction.x;
			characterActions.inputY = direction.y;
		} else if (attackTimer <= 0) {
			characterActions.TriggerAttack (characterActions.attacks.combo);
			attackTimer = attackDelay;
		}
	}
}
