/*
 * Drives one fighter every frame from LateUpdate. It reads the input fields and settles which
 * state wins: dead, stunned or falling, powering up, blocking, attacking or blasting. It then
 * moves the CharacterController, pushes the flags to the active form's Animator and runs the
 * per-state logic methods in a fixed order before rotating and clamping the fighter. The public
 * Trigger*, AttackHit, Teleport and blast methods mostly set flags, or write into the target's own
 * CharacterActions, and the next LateUpdate acts on them. Transformations are child objects in the
 * forms list with one active at a time, and transformationLevel indexes that list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// RequireComponent makes Unity add these components, which Awake then fetches with GetComponent.
/// </summary>
[RequireComponent(typeof(CharacterAttacks))]
[RequireComponent(typeof(CharacterTargeting))]
[RequireComponent(typeof(CharacterStats))]
[RequireComponent(typeof(CharacterController))]

public class CharacterActions : MonoBehaviour {

	//refrences keys
	public float inputX, inputY;
	/// <summary>
	/// lastInputX starts at 1 so the first frame faces +X. positionYStabilizer is scaled by the
	/// local Y scale in Awake, e.g. 0.75 with scale 2 gives 1.5.
	/// </summary>
	public float inputXY, lastInputX = 1,positionYStabilizer = 0.75f;
	/// <summary>
	/// True only when that axis had non-zero input this frame; LateUpdate derives moving from them.
	/// </summary>
	public bool curInputX,curInputY;
	/// <summary>
	/// Vertical part of the facing vector; LateUpdate zeroes it unless the fighter is air-dashing
	/// or blasting, so the fighter only pitches in those cases.
	/// </summary>
	public float lastInputY;
	/// <summary>
	/// Overwritten in Awake from DataManager; the death code later sets it to 500, 250 or 0.
	/// </summary>
	public float gravity = 20.0F;
	/// <summary>
	/// Applied at the start of CharacterMovement before being recomputed, so a value set in one
	/// frame moves the controller in the next frame.
	/// </summary>
	private Vector3 moveDirection =Vector3.zero;
	public GameObject teleportGfx;

	//Refrences
	public Animator animController;
	public CharacterController 	characterController;
	public CharacterStats 		characterStats;
	public CharacterTargeting 	characterTargeting;
	public CharacterAttacks 	attacks;

	//Action event triggers
	public bool grounded,moving,powerDashing,attacking,blasting,blocking, poweringUp, charging, stunned, falling,dead;
	public Transform target;
	/// <summary>
	/// Dot product of target direction and forward, written by FacingTarget; positive means the
	/// target is in the front half.
	/// </summary>
	public float facing;
	private bool triggerDeath;
	/// <summary>
	/// Latch that lets OrientationDirection snap toward the target only once per attack, blast,
	/// stun or block; OrientTarget clears it on the target.
	/// </summary>
	public bool facedTo,testingMode;

	//Action vars
	[HideInInspector]
	public float stepInTimer,stepInSpeed;
	[HideInInspector]
	public bool triggerStepIn;
	/// <summary>
	/// Blasting turns toward a target within 5 plus half the own Z scale; attacks and blocks use
	/// half of this, 2.5.
	/// </summary>
	private float lookAtTargetDistance 	= 5;
	public PhysicalAttack currentAttack;
	public EnergyAttack currentBlast;
	[HideInInspector]
	public int combo;
	public Transform blastPivot;
	/// <summary>
	/// Spawned blast instance, held from InitBlastType until ReleaseBlast; a stun sets its dieTimer
	/// to 0.
	/// </summary>
	private EnergyAttack blastType;
	/// <summary>
	/// Index of the combo segment now playing, starting at 1; compared against combo at each
	/// segment's end state.
	/// </summary>
	private int atCombo = 1;
	[HideInInspector]
	public float stunState;
	/// <summary>
	/// The hit flag lasts 0.1 seconds, after which StunLogic resets this back to 0.1.
	/// </summary>
	private float hitTimer = 0.1f;
	[HideInInspector]
	public bool hit;
	/// <summary>
	/// fallTimer counts down every frame in FallLogicListner; when it reaches zero both falling and
	/// stunned end.
	/// </summary>
	public float fallTimer, fallSpeed;
	[HideInInspector]
	public Vector3 fallMove;
	private bool triggerPowerDashSfx; 

	//Teleport
	public bool teleportTriggered;
	/// <summary>
	/// A triggered teleport stays armed for teleportTimer seconds; teleportTimeSlot holds the time
	/// left.
	/// </summary>
	private float teleportTimer = 5.0f, teleportTimeSlot;

	//Transformations
	public bool transformed;
	public float formSpeedMultiplier,formMultiplier,formCost;
	public bool reverted;
	public TransformationAbility baseForm;
	public List<TransformationAbility> forms;
	/// <summary>
	/// Index into forms, where 0 is the base form; it also picks per-form speed, cost and
	/// retainEnergy values.
	/// </summary>
	public int transformationLevel;
	public float tronsformationTimer;
	/// <summary>
	/// Seconds of powering up at full energy needed for the next form; reset to the default of 1
	/// whenever powering up stops.
	/// </summary>
	private float timeToTransform 						= 1.0f, _defaultTimeToTransform = 1.0f;
	/// <summary>
	/// Caps levels together with forms.Count: with 4, the highest reachable level is 3.
	/// </summary>
	public int hasTransformationLevel 					= 4;
	/// <summary>
	/// False while transformed, set true after a revert, so the revert to base form runs only once
	/// per transformation.
	/// </summary>
	private bool transformationRevert 					= true;
	/// <summary>
	/// Grace period after each transformation before formCost starts draining energy.
	/// </summary>
	private float timeToStartTransformationDrain 		= 3.0f;
	public string transformationName;
	
	/// <summary>
	/// forms[0] must exist by the Animator lookup below; InitTransformations only appends player
	/// forms after any set in the Inspector.
	/// </summary>
	void Awake () {
		positionYStabilizer *= transform.localScale.y;
		InitTransformations();

		// The DataManager value replaces the Inspector value of gravity.
		gravity = DataManager.characterGravity;
		characterController 	= GetComponent<CharacterController>();
		// The Animator starts as the first form's. Switching forms activates another child
		// object, whose InitSkin points animController at that form's Animator.
		animController 			= forms[0].GetComponent<Animator>();
		characterStats 			= GetComponent<CharacterStats> ();
		characterTargeting 		= GetComponent<CharacterTargeting>();
		attacks					= GetComponent<CharacterAttacks>();
	}

	/// <summary>
	/// Runs in LateUpdate so the input fields and flags written by other components this frame are
	/// already in place.
	/// </summary>
	void LateUpdate () {
		Targeting();
		grounded = characterController.isGrounded;
		// Grounded fighters cannot push further down, so downward input is dropped.
		if (grounded && inputY < 0){
			inputY = 0;
		}
		// Input magnitude used as walk-speed scale and moveSpeed, e.g. (0.6, 0.8) gives 1; the
		// Vector2 values are converted to Vector3 for the call.
		inputXY 			= Vector3.Distance(Vector2.zero,new Vector2(inputX,inputY));
		if (!dead){
			// Input updates facing and attack handling only when not dead, stunned, falling,
			// powering up or blocking; every other branch cancels the combo.
			if (!stunned && !falling) {
				if (!poweringUp){
					if (!blocking){
						if (inputX != 0){
							lastInputX 	= inputX;
							curInputX = true;
						} else {
							curInputX = false;
						}
						if (inputY != 0){
							lastInputY 	= inputY;
							curInputY = true;
						} else {
							curInputY = false;
						}
						
						if (curInputX || curInputY){
							moving 	= true;
						} else {
							moving 	= false;
						}
						// A zero horizontal facing falls back to the X direction toward the
						// target, or of the own forward with no target.
						if (lastInputX == 0){
							lastInputX 	= TargetDirection().x;
						}
						// Keeps vertical facing only while dashing in the air or blasting.
						if ((!powerDashing && !blasting) || (powerDashing && grounded)){
							lastInputY = 0;
						}
						AttackingLogic();
					} else {
						ComboCancel();
					}
				} else {
					ComboCancel();
				}
			} else {
				// Stun or fall interrupts any step-in.
				triggerStepIn 		= false;
				ComboCancel();
			}
		} else {
			// Death clears all inputs and action flags; gravity 500 lasts only until DeadLogic
			// overrides it on the next dead frame.
			inputX 		= 0;
			inputY 		= 0;
			curInputX 	= false;
			curInputY 	= false;
			attacking 	= false;
			blasting 	= false;
			powerDashing= false;
			poweringUp 	= false;
			gravity 	= 500;
			triggerStepIn 		= false;
			falling 			= false;
			stunned 			= false;
			hit 		= false;
			moving		= false;
			ComboCancel();
		}
		// Movement and animation run before the state logic below, so flag changes made by those
		// methods take effect in the next frame.
		CharacterMovement();
		AnimationControllerUpdate();

		//Teleport
		TeleportLogic();

		//Transformations
		TransformationLogic();
		
		BlockLogic();
		PowerDashLogic();
		PowerUpLogic();
		StunLogic();
		//StunLogic
		FallLogicListner();
		DeadLogic();
		// Faces along the XY vector from OrientationDirection.
		transform.rotation 	= Quaternion.LookRotation (OrientationDirection());
		PositionStabilizer();
	}

	/// <summary>
	/// Walking scales with stick magnitude, e.g. baseSpeed 10 and inputXY 0.5 give 5 units per
	/// second. Dashing ignores the magnitude and uses baseSpeed times powerDash times the form's
	/// speed multiplier. Attacking or blasting stands still.
	/// </summary>
	void CharacterMovement() {
		characterController.Move(moveDirection * Time.deltaTime);
		if (moving) {
			poweringUp 			= false;
			moveDirection 		= new Vector3(inputX, inputY, 0).normalized;
			if (!attacking && !blasting){
				if (!powerDashing){
					moveDirection 	*= characterStats.baseSpeed * inputXY;
				} else {
					moveDirection 	*= characterStats.baseSpeed * characterStats.powerDash * forms[transformationLevel].formSpeedMultiplier;
				}
			} else {
				moveDirection 	*= 0;
			}
		} else {
			moveDirection 		= Vector3.zero.normalized;
			// With no input, step-in and fall may replace the zero vector, and any dash ends
			// because input stopped.
			if (falling || triggerStepIn){
				StepInLogic();
				FallLogic();
			}
			powerDashing		= false;
		}
		// moveDirection is rebuilt each frame before this, so gravity adds a downward speed of
		// gravity × deltaTime rather than accumulating, e.g. 20 × 0.02 gives 0.4.
		if (!attacking && !blasting){
			moveDirection.y -= gravity * Time.deltaTime;
		}
	}

	/// <summary>
	/// These parameter names must exist in every form's Animator controller, since animController
	/// follows the active form.
	/// </summary>
	void AnimationControllerUpdate () {
		animController.SetBool ("Grounded"		, grounded);
		animController.SetBool ("Moving"		, moving);
		animController.SetFloat("moveSpeed"		, inputXY);
		animController.SetFloat("moveHorizontal", inputX);
		animController.SetFloat("moveVertical"	, inputY);
		animController.SetBool ("Blocking"		, blocking);
		animController.SetBool ("PoweringUp"	, poweringUp);
		animController.SetBool ("PowerDash"		, powerDashing);
		animController.SetBool ("Hit"			, hit);
		animController.SetBool ("Stun"			, stunned);
		animController.SetFloat("StunState"		,stunState);
	}

	// Targeting
	public void Targeting(){
		if (characterTargeting.targets.Count > 0){
			target	= characterTargeting.targets[0];
			if (gameObject.tag == "Enemy" && target != null && target.GetComponent<CharacterActions>().target != transform){
				characterStats.TriggerUIHub(false);
			}
		} else {
			target = null;
		}
	}

	//Methods
	public Vector3 TargetPosition(){
		// Without a target this returns a point 1000 units up, far above the stage.
		Vector3 vector;
		if (target != null){
			vector = target.position;
		} else {
			vector = new Vector3(0,1000,0);
		}
		return vector;
	}
	public float TargetDistance(){
		// Gap between surfaces approximated as centre distance minus half of both Z scales, e.g. 3
		// apart with scales 1 and 1 gives 2. With no target it returns 100, beyond every range
		// checked in this class.
		float magnitude = 100;
		if (target != null){
			magnitude = Vector3.Distance(transform.position,target.transform.position) - (transform.localScale.z + target.transform.localScale.z) * 0.5f;
		}
		return magnitude;
	}
	public Vector3 TargetDirection(){
		Vector3 vector;
		if (target != null){
			vector = target.position - transform.position;
		} else {
			// With no target the fighter's own forward direction is used.
			vector = transform.forward;
		}
		return vector.normalized;
	}

	public bool FacingTarget(){
		// Positive dot product means the target lies in front of the fighter.
		facing = Vector3.Dot(TargetDirection(),transform.forward);
		if (facing > 0){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Needs currentAttack to be set. In range means within attackRange, facing the target, and
	/// with the own Y strictly inside the target's half height. For example, a target at Y 2 with
	/// scale 2 needs a Y between 1 and 3.
	/// </summary>
	public bool IsTargetInRange(){
		bool inRange = false;
		if (target != null){
			if (TargetDistance() <= currentAttack.attackRange && FacingTarget()){
				if (transform.position.y < TargetPosition().y + target.localScale.y * 0.5f){
					if (transform.position.y > TargetPosition().y - target.localScale.y * 0.5f){
						inRange = true;
					}
				}
			}
		} else  {
			inRange = false;
		}
		return inRange;
	}

	/// <summary>
	/// Health at or below zero is clamped to 0. Players die at once; enemies with a transformation
	/// event die only after their stages are used up. Health above zero clears dead again.
	/// </summary>
	public void DeadLogic(){
		if (characterStats.curHealth <= 0){
			characterStats.curHealth = 0;
			if (gameObject.tag == "Player") {
				dead = true;
			} else if (gameObject.tag == "Enemy"){
				EnemyAI enemyAI = GetComponent<EnemyAI>();
				if (enemyAI.transformationEvent){
					if (enemyAI.numberOfTransformationStages <= 0){
						dead = true;
					}
				} else {
					dead = true;
				}
			}
		} else {
			dead = false;
		}
		if (dead){
			// The Dead trigger fires once; on later dead frames the body sinks with gravity 250
			// while airborne and stops with gravity 0 once grounded.
			if (!triggerDeath){
				animController.SetTrigger("Dead");
				triggerDeath = true;
			} else {
				if (!characterController.isGrounded){
					lastInputY 	= 1;
					gravity 	= 250;
				} else {
					lastInputY 	= 0;
					gravity 	= 0;
				}
			}
		}
	}

	/// <summary>
	/// Once either fighter is dead, collisions between the two controllers are ignored so the body
	/// no longer blocks movement.
	/// </summary>
	void OnControllerColliderHit(ControllerColliderHit hit) {
		if (hit.collider.tag == "Enemy" || hit.collider.tag == "Player"){
			if (hit.collider.GetComponent<CharacterActions>().dead || dead){
				Physics.IgnoreCollision(characterController,hit.collider,true);
			}
		}
	}

	/// <summary>
	/// Clearing the target's latch lets the target turn toward this fighter again.
	/// </summary>
	public void OrientTarget(){
		if (target != null && FacingTarget()){
			target.GetComponent<CharacterActions>().facedTo = false;
		}
	}

	public Vector3 OrientationDirection(){
		// Built from the facing values before the updates below, so the snaps toward the target
		// take effect on the next call.
		Vector3 vector = new Vector3(lastInputX,lastInputY,0);
		if (blasting){
			if (TargetDistance() <= lookAtTargetDistance + ((transform.localScale.z) / 2)){
				if (!facedTo){
					lastInputX = TargetDirection().x;
					lastInputY = TargetDirection().y;
					facedTo = true;
				}
			} else {
				lastInputY 		= 0;
			}
		}
		if (attacking || blocking){
			if (TargetDistance() <= lookAtTargetDistance * 0.5f && !facedTo){
				lastInputX = TargetDirection().x;
			}
			facedTo = true;
		}
		if (stunned && !facedTo){
			lastInputX = TargetDirection().x;
			facedTo = true;
		}
		if (!attacking && !blasting && !stunned && !blocking){
			facedTo = false;
		}
		return vector.normalized;
	}

	/// <summary>
	/// While attacking or stunned within 4 units of the target, this nudges the vertical speed
	/// toward the target's height. A 0.15 dead zone applies, and rising at 150 per second is faster
	/// than sinking at 100.
	/// </summary>
	public void PositionStabilizer(){
		//Position Stabilizer
		if (attacking || stunned){
			if (TargetDistance() <= 4){
				if (TargetPosition().y > transform.position.y + 0.15f){
					moveDirection.y += 150 * Time.deltaTime;
				} else if (TargetPosition().y < transform.position.y - 0.15f){
					moveDirection.y -= 100 * Time.deltaTime;
				}
			}
		}
		//boundary
		transform.position 				= new Vector3(transform.position.x,transform.position.y,0);
		if (!testingMode) {
			if (transform.position.x < StageController.borderLeft){
				transform.position 				= new Vector3(StageController.borderLeft,transform.position.y,0);
			}
			if (transform.position.x > StageController.borderRight){
				transform.position 				= new Vector3(StageController.borderRight,transform.position.y,0);
			}
			if (transform.position.y > StageController.borderSky){
				transform.position 				= new Vector3(transform.position.x,StageController.borderSky,0);
			}
			if (transform.position.y < StageController.borderFloor){
				transform.position 				= new Vector3(transform.position.x,StageController.borderFloor,0);
			}
		}
	}

	/// <summary>
	/// Ignored while stunned or falling, as is SetStepInSpeed below.
	/// </summary>
	public void TriggerStepIn(float stepInTimerValue){
		if (!stunned && !falling){
			stepInTimer = stepInTimerValue;
			triggerStepIn = true;
		}
	}
	public void SetStepInSpeed(float stepInSpeedValue){
		if (!stunned && !falling){
			stepInSpeed = stepInSpeedValue;
		} 
	}

	/// <summary>
	/// Called from CharacterMovement only on frames without input. It pushes along the fighter's
	/// forward at stepInSpeed until the timer passes zero.
	/// </summary>
	public void StepInLogic(){
		if (triggerStepIn){
			stepInTimer -= Time.deltaTime;
			//Step in
			if (stepInTimer > 0){
				moveDirection 		= Vector3.forward;
				moveDirection 		= transform.TransformDirection(moveDirection);
				moveDirection 		*= stepInSpeed;
				moving				= false;
			} else {
				triggerStepIn = false;
			}
		}
	}

	/// <summary>
	/// Resets combo counters and both action flags, then clears each configured attack's Animator
	/// bool by name. It logs an error when no Animator is set.
	/// </summary>
	public void ComboCancel () {
		combo			= 0;
		atCombo 		= 1;
		attacking 		= false;
		blasting 		= false;
		if (animController != null){
			if (attacks.combo != null){
				animController.SetBool(attacks.combo.name,false);
			}
			if (attacks.rushAttack != null){
				animController.SetBool(attacks.rushAttack.name,false);
			}
			if(attacks.avoidAttack != null){
				animController.SetBool(attacks.avoidAttack.name,false);
			}
			if(attacks.smallBlast != null){
				animController.SetBool(attacks.smallBlast.blastAnimation,false);
			}
			if(attacks.bigBlast != null){
				animController.SetBool(attacks.bigBlast.blastAnimation,false);
			}
		} else {
			Debug.LogError("Animator does not match!");
		}
	}

	/// <summary>
	/// A new attack starts only when nothing else is running. combo still rises on every call, so
	/// three presses give combo 3 and let PhysicalAttack advance through three segments.
	/// </summary>
	public void TriggerAttack (PhysicalAttack attack) {
		if (attack != null) {
			if (!attacking && !blasting && !falling) {
				ComboCancel();
				currentAttack 	= attack;
				attacking 		= true;
				blasting 		= false;
				if (currentBlast != null) {
					animController.SetBool (currentBlast.blastAnimation, blasting);
				}
			}
			combo++;
		}
	}

	/// <summary>
	/// Energy is only checked here; InitBlastType deducts the cost. A shortfall shows floating text
	/// instead.
	/// </summary>
	public void TriggerBlast (EnergyAttack blast) {
		if (blast != null) {
			if (blast.blastCost <= characterStats.curEnergy){
				if (!blasting && !attacking && !falling) {
					ComboCancel();
					currentBlast 	= blast;
					blasting 		= true;
					attacking 		= false;
					if (currentAttack != null) {
						animController.SetBool (currentAttack.name, attacking);
					}
				}
				combo++;
			} else {
				BattleText.TriggerFloatText("Not enough energy",transform.position);
			}
		}
	}

	/// <summary>
	/// Freezes input while attacking. When the Animator is in the segment's end state, named e.g.
	/// Punch_2_end for atCombo 2, it advances if more presses are queued and cancels otherwise. The
	/// final state always cancels.
	/// </summary>
	void PhysicalAttack (PhysicalAttack current) {
		if (attacking){
			//Attack
			inputX 		= 0;
			inputY 		= 0;
			lastInputY 	= 0f;
			if ( animController.GetCurrentAnimatorStateInfo(0).IsName(current.name + "_" + atCombo + "_end") ){
				if (combo > atCombo){
					atCombo++;
				} else {
					ComboCancel();
				}
			} 
			if (animController.GetCurrentAnimatorStateInfo(0).IsName(current.name + "_final")){
				ComboCancel();
			}
			moving			= false;
			blasting 		= false;
			poweringUp 		= false;
		} else {
			ComboCancel();
		}
		if (currentAttack != null) {
			animController.SetBool (currentAttack.name,attacking);
		}
	}

	/// <summary>
	/// Same segment logic as PhysicalAttack using blastAnimation names; the parameter hides the
	/// currentBlast field.
	/// </summary>
	void EnergyAttack (EnergyAttack currentBlast) {
		if (blasting){
			//Attack
			if ( animController.GetCurrentAnimatorStateInfo(0).IsName(currentBlast.blastAnimation + "_" + atCombo + "_end") ){
				if (combo > atCombo){
					atCombo++;
				} else {
					ComboCancel();
				}
			} 
			if ( animController.GetCurrentAnimatorStateInfo(0).IsName(currentBlast.blastAnimation + "_final")){
				ComboCancel();
			}
			moving		= false;
			attacking 	= false;
			poweringUp  = false;
		} else {
			ComboCancel();
		}
		if (currentBlast != null) {
			animController.SetBool (currentBlast.blastAnimation, blasting);
		}
	}

	/// <summary>
	/// Spawns a copy of currentBlast at blastPivot, aimed along the current facing. The target tag
	/// is the opposite side's tag, and the crit roll is taken once here. The cost is deducted
	/// unless the form retains energy.
	/// </summary>
	public void InitBlastType(){
		blastType 							= Instantiate(currentBlast);
		blastType.blastPivot				= blastPivot;
		blastType.direction 				= OrientationDirection();
		blastType.transform.position		= blastPivot.transform.position;
		blastType.detached					= false;
		blastType.targetTag					= gameObject.tag;
		blastType.critChance				= characterStats.CriticalDamageTrigger();
		blastType.power						= characterStats.energyPower;
		blastType.target					= target;
		if (gameObject.tag == "Player"){
			blastType.targetTag			= "Enemy";
		} else {
			blastType.targetTag			= "Player";
		}
		if (!forms[transformationLevel].retainEnergy){
			characterStats.curEnergy -= blastType.blastCost;
		}
	}

	/// <summary>
	/// Detaches the blast and drops the reference, so a later stun no longer touches it.
	/// </summary>
	public void ReleaseBlast(){
		if (blastType != null){
			blastType.detached 					= true;
			blastType = null;
		}
	}

	/// <summary>
	/// An attack and a blast exclude each other. Whichever is running clears moving, dashing,
	/// blocking and powering up, and the other's handler is skipped.
	/// </summary>
	public void AttackingLogic(){
		if (!blasting){
			PhysicalAttack(currentAttack);
		} else {
			poweringUp					= false;
			powerDashing				= false;		
			moving						= false;
			blocking					= false;
		}

		if (!attacking){
			EnergyAttack(currentBlast);
		} else {
			poweringUp					= false;
			powerDashing				= false;		
			moving						= false;
			blocking					= false;
		}
	}

	/// <summary>
	/// Deals one hit to the target if it is alive and in range and this fighter is neither falling
	/// nor stunned. Hitting a teleporting target only sets its hit flag, which fires its
	/// TeleportLogic.
	/// </summary>
	public void AttackHit(float attackHitDamageMultiplier){
		if (!dead){
			if (target != null){
				CharacterActions 	targetActions 		= target.GetComponent<CharacterActions>();
				CharacterStats 		targetStats 		= target.GetComponent<CharacterStats>();
				if (targetActions.blocking){
					// A blocked hit gives the target 2.5 energy and no damage.
					if (!targetActions.dead){
						if (IsTargetInRange() && !falling && !stunned){
							targetActions.hit 		= true;
							if (!targetActions.teleportTriggered){
								if (targetStats.curEnergy < targetStats.energy){
									targetStats.curEnergy += 2.5f;
								} else {
									targetStats.curEnergy = targetStats.energy;
								}
								Sfx.PlaySoundEffect((Resources.Load("Audio/Sfx-punchBlock") as GameObject));
								Gfx.TriggerGfx((Resources.Load("Effects/Particle-Block") as GameObject),transform.position + (transform.forward * transform.localScale.z / 1.5f) + (Vector3.up) * Random.Range(-0.5f,0.5f),transform.rotation);
							}
						}
					}
				} else {
					if (!targetActions.dead){
						if (IsTargetInRange() && !falling && !stunned){
							targetActions.hit 		= true;
							if (!targetActions.teleportTriggered){
								float damage;
								bool critical 	= characterStats.CriticalDamageTrigger();
								if (critical){
									// A critical hit is attackPower × 1 to 1.5 × multiplier and
									// ignores defense.
									damage 				= characterStats.attackPower * Random.Range(1,1.5f)* attackHitDamageMultiplier;
									if (damage <= 1){ damage = 1;}
									BattleText.TriggerDamageText(DataManager.ParseLongInteger((long)damage),TargetPosition() - Vector3.forward,true);
								} else {
									// A normal hit is attackPower × 0.5 to 1 × multiplier minus
									// defense, floored at 1, e.g. 40 × 0.75 × 1 − 10 = 20.
									damage 				= characterStats.attackPower * Random.Range(0.5f,1)* attackHitDamageMultiplier - targetStats.curDefense;
									if (damage <= 1){ damage = 1;}
									BattleText.TriggerDamageText(DataManager.ParseLongInteger((long)damage),TargetPosition() - Vector3.forward,false);
								}
								// The cast truncates, e.g. 20.9 removes 20 health.
								targetStats.curHealth 	-= (long) damage;
								// Adds 5 while below the maximum, e.g. 98 of 100 becomes 103; at
								// or above it, energy is set to the maximum.
								if (targetStats.curEnergy < targetStats.energy){
									targetStats.curEnergy += 5f;
								} else {
									targetStats.curEnergy = targetStats.energy;
								}
								Sfx.PlaySoundEffect((Resources.Load("Audio/Sfx-punchHit") as GameObject));
								Gfx.TriggerGfx((Resources.Load("Effects/Particle-Hit") as GameObject),transform.position + (transform.forward * transform.localScale.z / 1.5f) + (Vector3.up) * Random.Range(-0.5f,0.5f),transform.rotation);
								// The hit also clears the target's facing latch and interrupts its
								// combo.
								OrientTarget();
								targetActions.ComboCancel();
							}
						}
					}
				}
			}
		}
	}

	//block
	public void BlockLogic(){
		// Blocking holds the fighter still and cancels any combo every frame.
		if (blocking){
			inputX 		= 0;
			inputY 		= 0;
			lastInputY 	= 0f;
			moving		= false;
			poweringUp 	= false;
			ComboCancel();
		} 
	}

	//PowerUp
	public void PowerUpLogic () {

		// Gains powerUp energy per second on the ground and 75% of that in the air. At full
		// energy, holding on counts down to the next transformation.
		if (poweringUp){
			if (characterStats.curEnergy < characterStats.energy){
				if (characterController.isGrounded){
					characterStats.curEnergy += characterStats.powerUp * Time.deltaTime;
				} else {
					characterStats.curEnergy += characterStats.powerUp * 0.75f * Time.deltaTime;
				}
			} else {
				TriggerTransformation();
			}
			blocking 	= false;
			attacking 	= false;
			blasting 	= false;
			moving		= false;
			lastInputY  = 0f;
		} else {
			timeToTransform = _defaultTimeToTransform;
		}
		// Needs an AudioSource on this object; it plays only while powering up or dashing.
		GetComponent<AudioSource>().enabled = poweringUp || powerDashing;
	}

	//Stun
	public void TriggerStun (float stunState){
		// A blocking target keeps its stun state value but is not stunned; a teleporting target is
		// unaffected.
		if (target != null && !stunned && !falling && IsTargetInRange()){
			if (TargetDistance() <= currentAttack.attackRange && FacingTarget()){
				if (!target.GetComponent<CharacterActions>().teleportTriggered){
					if (!target.GetComponent<CharacterActions>().blocking){
						target.GetComponent<CharacterActions>().stunned = true;
					}
					target.GetComponent<CharacterActions>().stunState = stunState;
				}
			}
		} else {
			return;
		}
	}

	/// <summary>
	/// A stun clears all actions and ends any held blast. A hit cancels combos and step-in for 0.1
	/// seconds.
	/// </summary>
	public void StunLogic(){
		if (stunned){
			moving		= false;
			attacking 	= false;
			poweringUp 	= false;
			blasting 	= false;
			charging 	= false;
			blocking	= false;
			if (blastType != null){
				blastType.dieTimer = 0;
			}
			ComboCancel();
		}
		if (hit){
			ComboCancel();
			hitTimer -= Time.deltaTime;
			if (hitTimer <= 0){
				hitTimer = 0.1f;
				hit = false;
			}
			triggerStepIn = false;
		}
	}
	
	//Automated fall trigger
	public void TriggerFall (float fallTimer){
		// Knocks the target down for fallTimer seconds if it is in range and facing.
		if (target != null && !stunned && !falling && IsTargetInRange()){
			if (TargetDistance() <= currentAttack.attackRange && FacingTarget()) {
				target.GetComponent<CharacterActions>().falling 	= true;
				target.GetComponent<CharacterActions>().fallTimer 	= fallTimer;
			}
		} else {
			return;
		}
	}


	//Fall Speed
	public void SetFallSpeed (float fallSpeed){
		// Sets the target's knockback speed under the same range and facing checks, unless the
		// target is teleporting.
		if (target != null && !falling && TargetDistance() <= currentAttack.attackRange && FacingTarget() && !target.GetComponent<CharacterActions>().teleportTriggered)
		{
			target.GetComponent<CharacterActions>().fallSpeed = fallSpeed;
		}
	}

	//Fall logic
	public void FallLogicListner(){
		// Runs every frame, so this also ends stuns: a stun lasts only while fallTimer is
		// positive.
		fallTimer -= Time.deltaTime;
		if (fallTimer <= 0){
			stunned = false;
			falling = false;
		}
	}
	/// <summary>
	/// Pushes the fighter backward along its facing at fallSpeed and blocks attacks.
	/// </summary>
	public void FallLogic(){
		if (falling){
			ComboCancel();
			//Fall
			moveDirection 		= Vector3.forward;
			moveDirection 		= transform.TransformDirection(moveDirection);
			moveDirection 		*= -fallSpeed;
			moving				= false;
			attacking 			= false;
			blasting 			= false;
		}
	}
	//Power Dash
	public void TriggerPowerDash (){
		if (characterStats.curEnergy > 0){
			powerDashing = true;
			if (!triggerPowerDashSfx){
				Sfx.PlaySoundEffect((Resources.Load("Audio/Sfx-powerDash") as GameObject));
				triggerPowerDashSfx = true;
			}
		} else {
			powerDashing = false;
			triggerPowerDashSfx = false;
			Debug.Log ("Not Enough Energy");
		}
	}
	//Power Dash Logic
	public void PowerDashLogic(){
		// Drains 10 energy per second unless the form retains energy, and stops the dash at zero.
		if (powerDashing){
			if (characterStats.curEnergy > 0){
				if (!forms[transformationLevel].retainEnergy){
					characterStats.curEnergy -= 10 * Time.deltaTime;
				}
			} else {
				powerDashing = false;
				Debug.Log ("Not Enough Energy");
			}
			blocking 	= false;
			attacking 	= false;
			blasting 	= false;
		} else {
			// The dash sound plays again on the next dash.
			triggerPowerDashSfx = false;
		}
	}

	public void TriggerTeleport(){
		// The && binds first, so this arms when the avoid attack is affordable or when energy is
		// at least 10.
		if (attacks.avoidAttack != null && characterStats.curEnergy >= attacks.avoidAttack.energyCost || characterStats.curEnergy >= 10){
			teleportTriggered 	= true;
			teleportTimeSlot 	= teleportTimer;
		}
	}
	/// <summary>
	/// Moves behind the target by distance plus half its Z scale, e.g. 2 + 0.5 = 2.5. If anything
	/// overlaps that spot, it rises by distance plus the Z scale, 3. It plays the effect at both
	/// ends, faces the target and clears stun, fall, hit and dash.
	/// </summary>
	public void Teleport(float distance, float energyCost){
		if (target != null){
			Sfx.PlaySoundEffect((Resources.Load("Audio/Sfx-teleport") as GameObject));
			Gfx.TriggerGfx(teleportGfx,transform.position,transform.rotation);

			Vector3 position 		= target.transform.position - target.transform.forward * (distance + target.localScale.z * 0.5f);
			Collider[] colliders	= Physics.OverlapSphere(position,0.1f);
			if (colliders.Length > 0){
				position 		+= target.transform.up * (distance + target.localScale.z);
 	     	}
 	     	transform.position 	= position;
			if (!forms[transformationLevel].retainEnergy){
				characterStats.curEnergy 	-= energyCost;
			}
			Gfx.TriggerGfx(teleportGfx,transform.position,transform.rotation);
		
			if (TargetDirection().x != 0){
				inputX 				= TargetDirection().x;
				lastInputX 			= TargetDirection().x;
			}
			teleportTriggered 		= false;
			powerDashing 			= false;
			poweringUp 				= false;
			hitTimer			 	= 0f;
			stunned 				= false;
			fallTimer 				= 0f;
			falling 				= false;
			hit 					= false;
			Debug.Log ("teleport energy cost " + energyCost);
		}
	}
	/// <summary>
	/// A hit while armed triggers the teleport. It counterattacks with avoidAttack unless blocking
	/// or none is set; otherwise it makes a short 0.5 hop costing 10. The window closes when time
	/// runs out or, with an avoid attack, when energy is below both costs.
	/// </summary>
	public void TeleportLogic(){
		if (teleportTriggered){
			if (hit){
				if (!blocking && attacks.avoidAttack != null){
					Teleport(attacks.avoidAttack.attackTeleportDistance,attacks.avoidAttack.energyCost);
					TriggerAttack(attacks.avoidAttack);
					animController.SetTrigger("Teleport Attack Trigger");
				} else {
					Teleport(0.5f,10);
					ComboCancel();
				}
			}
			teleportTimeSlot -= Time.deltaTime;
			if (teleportTimeSlot <= 0 || (attacks.avoidAttack != null && characterStats.curEnergy < attacks.avoidAttack.energyCost && characterStats.curEnergy < 10 )){
				teleportTimeSlot 	= 0;
				teleportTriggered 	= false;
			}
		} else {
			teleportTimeSlot 	= teleportTimer;
		}
	}

	//Transformations
	public void TriggerTransformation(){
		timeToTransform -= Time.deltaTime;
		if (timeToTransform <= 0){
			if (transformationLevel < hasTransformationLevel - 1 && transformationLevel < forms.Count - 1){
				foreach (TransformationAbility form in forms){
					form.GetComponent<Animator>().SetTrigger("Transform");
				}
				transformationLevel ++;
				TransformToLevel(transformationLevel);
				forms[transformationLevel].TriggerTransformationEffect();
				characterStats.UpdateBaseStats();
				characterStats.UpdateHealth();
				characterStats.BasePowerLevelHandler();
				timeToStartTransformationDrain = 3.0f;

				if (gameObject.tag == "Enemy"){
					EnemyAI enemyAI = GetComponent<EnemyAI>();
					if (enemyAI.transformationEvent){
						enemyAI.numberOfTransformationStages -= 1;
						characterStats.curHealth = characterStats.health;
						characterStats.curEnergy = 75;
						poweringUp = false;
						enemyAI.transformationState = false;
						StageController.triggerEventDisable = true;
					}
				}
			}
			timeToTransform = _defaultTimeToTransform;
		}
	}
	/// <summary>
	/// After the grace period, drains formCost per second. Below 100 energy it pauses only while
	/// blasting; at 100 or more it also pauses while powering up.
	/// </summary>
	public void TransformationLogic(){
		if (transformationLevel > 0 && !dead){
			transformed 	= true;
			timeToStartTransformationDrain -= Time.deltaTime;
			if (timeToStartTransformationDrain <= 0){	
				if (characterStats.curEnergy < 100){
					if (!blasting)
						characterStats.curEnergy 			-= forms[transformationLevel].formCost * Time.deltaTime;
				} else {
					if (!poweringUp && !blasting){
						characterStats.curEnergy 			-= forms[transformationLevel].formCost * Time.deltaTime;
					}
				}
			}
			transformationRevert = false;
		} else {
			transformed 	= false;
		}

	
		// At zero energy, once no attack or blast is running, the form drops back to the base form
		// only once per transformation. Enemies with a transformation event never revert.
		if (!attacking && !blasting){
			if (characterStats.curEnergy <= 0){
				if (gameObject.tag == "Player"){						
					if (!transformationRevert){
						transformationLevel = 0;
						TransformToLevel(transformationLevel);
						characterStats.UpdateBaseStats();
						characterStats.UpdateHealth();
						characterStats.BasePowerLevelHandler();
	
						ComboCancel();
						Sfx.PlaySoundEffect((Resources.Load("Audio/Sfx-revertTransformation") as GameObject));
						transformationRevert = true;
					}
				} else {
					EnemyAI enemyAI = GetComponent<EnemyAI>();
					if (!transformationRevert && !enemyAI.transformationEvent){
						transformationLevel = 0;
						TransformToLevel(transformationLevel);
						characterStats.UpdateBaseStats();
						characterStats.UpdateHealth();
						characterStats.BasePowerLevelHandler();
	
						ComboCancel();
						Sfx.PlaySoundEffect((Resources.Load("Audio/Sfx-revertTransformation") as GameObject));
						transformationRevert = true;
					}
				}
			}
		}
		// The Transform bool is cleared once the Animator has entered the Transform state.
		if (animController.GetCurrentAnimatorStateInfo(0).IsName("Transform")){
			animController.SetBool ("Transform",false);
		}
	}
	/// <summary>
	/// Only the form at setLevel stays active, so animation follows it.
	/// </summary>
	private void TransformToLevel(int setLevel){
		foreach (TransformationAbility form in forms){
			form.gameObject.SetActive(false);
		}
		forms[setLevel].gameObject.SetActive(true);
	}
	/// <summary>
	/// For players, each equipped transformation slot is loaded from Resources by character and
	/// equip name. Each is parented inactive with the base form's local transform and appended in
	/// slot order, and an empty slot is skipped. Enemies in a transformation event get one stage
	/// per non-base form.
	/// </summary>
	public void InitTransformations () {
		characterController = GetComponent<CharacterController>();
		if (gameObject.tag =="Player"){
			if (DataManager.GetEquip(DataManager.transformationLevel1) != string.Empty){
				GameObject newTransformation 					= (GameObject) Instantiate(Resources.Load("Characters/Player Characters/Transformations-" + DataManager.GetCharacter() + "/" + DataManager.GetEquip(DataManager.transformationLevel1)));
				newTransformation.SetActive(false);
				newTransformation.transform.parent				= gameObject.transform;
				newTransformation.transform.localPosition 		= baseForm.transform.localPosition;
				newTransformation.transform.localScale 			= baseForm.transform.localScale;
				newTransformation.transform.localRotation 		= baseForm.transform.localRotation;
				forms.Add(newTransformation.GetComponent<TransformationAbility>());
			}
			if (DataManager.GetEquip(DataManager.transformationLevel2) != string.Empty){
				GameObject newTransformation 					= (GameObject)Instantiate(Resources.Load("Characters/Player Characters/Transformations-" + DataManager.GetCharacter() + "/" + DataManager.GetEquip(DataManager.transformationLevel2)));
				newTransformation.SetActive(false);
				newTransformation.transform.parent				= gameObject.transform;
				newTransformation.transform.localPosition 		= baseForm.transform.localPosition;
				newTransformation.transform.localScale 			= baseForm.transform.localScale;
				newTransformation.transform.localRotation 		= baseForm.transform.localRotation;
				forms.Add(newTransformation.GetComponent<TransformationAbility>());
			}
			if (DataManager.GetEquip(DataManager.transformationLevel3) != string.Empty){
				GameObject newTransformation 					= (GameObject) Instantiate(Resources.Load("Characters/Player Characters/Transformations-" + DataManager.GetCharacter() + "/" + DataManager.GetEquip(DataManager.transformationLevel3)));
				newTransformation.SetActive(false);
				newTransformation.transform.parent				= gameObject.transform;
				newTransformation.transform.localPosition 		= baseForm.transform.localPosition;
				newTransformation.transform.localScale 			= baseForm.transform.localScale;
				newTransformation.transform.localRotation 		= baseForm.transform.localRotation;
				forms.Add(newTransformation.GetComponent<TransformationAbility>());
			}
		} else {
			EnemyAI enemyAI = GetComponent<EnemyAI>();
			if (enemyAI.transformationEvent){
				 enemyAI.numberOfTransformationStages = forms.Count - 1;
			}
		}
		foreach(TransformationAbility form in forms){
			form.InitCharacterActions(GetComponent<CharacterActions>());
		}
	}
}
