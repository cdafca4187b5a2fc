using UnityEngine;

/// <summary>
/// Sits on a child of the character and pushes its form stats, pivot, animator and aura colours
/// onto the parent's CharacterActions.
/// </summary>
public class TransformationAbility : MonoBehaviour {
	public string transformationName; // transformation name
	public CharacterActions action; // transformation class
	public Transform blastPivot; // ball pivot pos
	Color32 auraColor; // aura color

	// --- aura objs ---
	public ParticleSystem auraNormal;
	public ParticleSystem auraPowerUp;
	public ParticleSystem auraPowerDash;
	public GameObject transformationEffect;

	// --- transformation diffirentations ---
	public float formSpeedMultiplier; // char speed multi
	public float formPowerLevelMultiplier; // power level multi
	public float formCost; // energy cost
	public bool keepFullPowerLevel; // full pL flag
	public bool retainEnergy; // retain energy flag

	// set game component
	public void InitCharacterActions (CharacterActions component)
	{
		action = component;
	}

	void OnEnable ()
	{
		// Runs on every enable, so switching form reapplies that form's values to the character.
		InitSkin ();
	}

	// Update is called once per frame
	void Update ()
	{

		PowerAuraLogic ();
	}

	// init transformation controller
	private void InitSkin ()
	{
		// Multipliers under 1 are raised to 1, so a form never weakens or slows the character.
		if (formPowerLevelMultiplier < 1)
			formPowerLevelMultiplier = 1;
		if (formSpeedMultiplier < 1)
			formSpeedMultiplier = 1;

		// Overwrites any component passed to InitCharacterActions; a parent with CharacterActions
		// is required.
		action = transform.parent.GetComponent<CharacterActions> ();
		action.animController = GetComponent<Animator> ();
		action.blastPivot = blastPivot;

		action.formMultiplier = formPowerLevelMultiplier;
		action.formCost = formCost;
		action.formSpeedMultiplier = formSpeedMultiplier;

		action.transformationName = transformationName;

		if (auraNormal != null) {
			// Alpha 125 of 255 keeps the normal aura about half transparent.
			byte alpha = 125;
			auraColor = new Color (auraNormal.startColor.r, auraNormal.startColor.g, auraNormal.startColor.b, alpha / 255f);
			auraNormal.startColor = auraColor;
		} else {
			Debug.Log ("Normal Aura Not Set On Skin Controller");
		}

		if (auraPowerUp != null) {
			// Reuses the colour taken from the normal aura, so with no normal aura these get the
			// default colour.
			auraPowerUp.startColor = auraColor;
		} else {
			Debug.Log ("Power Up Aura Not Set On Skin Controller");
		}
		if (auraPowerDash != null) {
			auraPowerDash.startColor = auraColor;
			if (auraPowerDash.transform.childCount > 0) {
				ParticleSystem particle = (auraPowerDash.transform.GetChild (0)).GetComponent<ParticleSystem> ();
				particle.startColor = auraColor;
			}
		} else {
			Debug.Log ("Power Dash Aura Not Set On Skin Controller");
		}
	}

	// POWER AURA LOGIC
	// the behaviour of the power aura for the transformation
	void PowerAuraLogic ()
	{
		if (auraNormal != null) {
			bool trigger = true;
			// The normal aura is hidden while powering up, dashing or dead, so only one aura emits
			// at a time.
			if (action.powerDashing || action.poweringUp || action.dead) {
				trigger = false;
			}
			// Sets the color of the aura depending on the energy level
			auraNormal.startColor = new Color32 (auraColor.r, auraColor.g, auraColor.b, (byte)(100 * action.characterStats.energyLevel));
			if (auraNormal.transform.childCount > 0) {
				foreach (Transform child in auraNormal.transform) {
					ParticleSystem particle = child.GetComponent<ParticleSystem> ();
					particle.startColor = new Color32 (auraColor.r, auraColor.g, auraColor.b, (byte)(100 * action.characterStats.energyLevel));
				}
			}
			ParentParticleEmissionTrigger (auraNormal, trigger);
			ChildParticleEmissionTrigger (auraNormal, 0, trigger);
		}
		if (auraPowerUp != null) {
			ParentParticleEmissionTrigger (auraPowerUp, action.poweringUp);
			ChildParticleEmissionTrigger (auraPowerUp, 0, action.poweringUp);
		}
		if (auraPowerDash != null) {
			ParentParticleEmissionTrigger (auraPowerDash, action.powerDashing);
			ChildParticleEmissionTrigger (auraPowerDash, 0, action.powerDashing);
		}
	}

	// particle logic functions
	void ParentParticleEmissionTrigger (ParticleSystem particle, bool trigger)
	{
		var emit = particle.emission;
		emit.enabled = trigger;
	}

	void ChildParticleEmissionTrigger (ParticleSystem parent, int childIndex, bool trigger)
	{
		if (parent.transform.childCount > 0) {
			// The child index is unused: every ParticleSystem under the parent is toggled,
			// including the parent itself.
			ParticleSystem[] children = parent.transform.GetComponentsInChildren<ParticleSystem> ();
			foreach (ParticleSystem child in children) {
				var emit = child.emission;
				emit.enabled = trigger;
			}
		} else {
			return;
		}
	}

	// trigger the transformation sfx and animation
	public void TriggerTransformationEffect ()
	{
		GameObject effect = GameObject.Instantiate (transformationEffect);
		effect.transform.position = transform.position + (transform.up * 0.75f);
		// The effect is destroyed after its particle duration, so the prefab needs a
		// ParticleSystem on its root.
		GameObject.Destroy (effect, effect.GetComponent<ParticleSystem> ().duration);
		Sfx.PlaySoundEffect (Resources.Load ("Audio/Sfx-transformation") as GameObject);
	}

	// create a gameobj through a function
	public void TriggerGfxEffect (GameObject gfx)
	{
		Gfx.TriggerGfx (gfx, transform.position, transform.rotation);
	}

	// teleporting function
	public void TeleportEvent (float distance)
	{
		action.Teleport (distance, 0);
	}

	// Trigger set stepin speed
	void SetStepInSpeed (float stepInSpeedValue)
	{
		action.SetStepInSpeed (stepInSpeedValue);
	}

	// Trigger stepin function
	void TriggerStepIn (float stepInTimerValue)
	{
		action.TriggerStepIn (stepInTimerValue);
	}

	// Set Fall speed function
	void SetFallSpeed (float fallSpeed)
	{
		action.SetFallSpeed (fallSpeed);
	}

	// Trigger falling function
	void TriggerFall (float fallTimer)
	{
		action.TriggerFall (fallTimer);
	}

	// character hit
	void AttackHit (float attackHitDamageMultiplier)
	{
		action.AttackHit (attackHitDamageMultiplier);
	}

	// trigger stun
	void TriggerStun (int stunState)
	{
		if (stunState == 4) {
			action.TriggerStun (4f);
		} else {
			// Any state other than 4 picks a random stun of 1, 2 or 3, since the upper bound of
			// Random.Range is exclusive for ints.
			int rand = Random.Range (1, 4);
			action.TriggerStun (rand);
		}
	}

	// init blast type
	void InitBlastType ()
	{
		action.InitBlastType ();
	}

	// release blast
	public void ReleaseBlast ()
	{
		action.ReleaseBlast ();
	}

	// make the character face their target
	public void OrientTarget ()
	{
		action.OrientTarget ();
	}

	// create a gameObj through
	public void TriggerSfx (GameObject sfx)
	{
		Sfx.PlaySoundEffect (sfx);
	}

	public void BlastGfx (GameObject gfx)
	{
		Gfx.TriggerGfx (gfx, blastPivot.transform.position, blastPivot.transform.rotation);
	}

	// Events to be called when this transformation is getting destoryed.
	public void ResetTransformationEvent ()
	{
		// Ends a triggered event only when the form belongs to an Enemy, so player input can
		// resume.
		if (transform.parent.tag == "Enemy" && StageController.triggerEvent) {
			StageController.triggerEvent = false;
		}
	}
}
