using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A fighter's stats; the current form's multiplier scales the base values.
/// </summary>
public class CharacterStats : MonoBehaviour
{
	// --- base values ---
	public long baseHealth = 100;
	public float baseAttackPower = 10, baseEnergyPower = 10, baseDefense = 1, basePowerLevel = 100;
	public float criticalChance = 10; // in percent

	// --- current values ---
	public long curHealth, health;
	public float curEnergy, energy = 100;
	public float energyLevel; // curEnergy over energy
	public float baseSpeed = 5, powerDash = 2, powerUp = 25;
	public float attackPower, energyPower, curDefense, powerLevel;
	public int powerPoints;

	// --- hub: the fighter's health and energy display ---
	public GameObject UIHub; // holds the Text

	CharacterActions characterActions;

	void Awake ()
	{
		characterActions = GetComponent<CharacterActions> ();
	}

	void Start ()
	{
		if (tag == "Player") {
			powerPoints = (int)DataManager.GetStat (DataManager.powerPoints);
		}
		UpdateBaseStats ();
		UpdateHealth ();
		BasePowerLevelHandler ();
		curHealth = health;
	}

	void Update ()
	{
		energyLevel = curEnergy / energy;
		if (tag == "Enemy") {
			// An enemy's hub shows unless CharacterActions hides it this frame.
			TriggerUIHub (!characterActions.dead);
		}
		if (UIHub != null) {
			UIHub.GetComponent<Text> ().text = name + "\n" + curHealth + "/" + health + "\n" + (int)curEnergy + "/" + energy;
		}
	}

	// a roll against the critical chance
	public bool CriticalDamageTrigger ()
	{
		return Random.Range (0f, 100f) < criticalChance;
	}

	public void UpdateBaseStats ()
	{
		attackPower = baseAttackPower * characterActions.formMultiplier;
		energyPower = baseEnergyPower * characterActions.formMultiplier;
		curDefense = baseDefense * characterActions.formMultiplier;
	}

	public void UpdateHealth ()
	{
		health = (long)(baseHealth * characterActions.formMultiplier);
		if (curHealth > health) {
			curHealth = health;
		}
	}

	public void BasePowerLevelHandler ()
	{
		powerLevel = basePowerLevel * characterActions.formMultiplier;
	}

	public void TriggerUIHub (bool show)
	{
		if (UIHub != null) {
			UIHub.SetActive (show);
		}
	}

	public void DestroyUIHub ()
	{
		Destroy (UIHub);
	}
}
