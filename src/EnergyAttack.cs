/*
 * A blast that follows its pivot each frame until detached, then flies along direction at speed
 * and strikes the first live collider tagged targetTag; a hit or the end of dieTimer destroys it.
 */
using UnityEngine;

/// <summary>
/// A blast; CharacterActions.InitBlastType spawns it on the pivot, ReleaseBlast sends it.
/// </summary>
public class EnergyAttack : MonoBehaviour
{
	public string blastAnimation;
	public float blastCost = 10;
	public float speed = 15;
	public float dieTimer = 3;

	// --- set by InitBlastType ---
	public Transform blastPivot;
	public Vector3 direction;
	public bool detached;
	public string targetTag;
	public bool critChance;
	public float power;
	public Transform target;

	void Update ()
	{
		if (!detached) {
			transform.position = blastPivot.position;
		} else {
			transform.position += direction * speed * Time.deltaTime;
			// The hit radius is half the x scale, so a blast of scale 1 catches colliders within
			// 0.5 units.
			foreach (Collider other in Physics.OverlapSphere (transform.position, transform.localScale.x * 0.5f)) {
				CharacterActions targetActions = other.GetComponent<CharacterActions> ();
				if (other.tag == targetTag && targetActions != null && !targetActions.dead) {
					Hit (targetActions);
					// Returning skips the timer, as Hit has already destroyed this object.
					return;
				}
			}
		}
		dieTimer -= Time.deltaTime;
		if (dieTimer <= 0) {
			Destroy (gameObject);
		}
	}

	// damage as a melee hit deals it: a critical one ignores defence; at least 1
	void Hit (CharacterActions targetActions)
	{
		CharacterStats targetStats = targetActions.characterStats;
		float damage;
		if (critChance) {
			damage = power * Random.Range (1, 1.5f);
		} else {
			// Both ranges use floats: with power 20 and defence 1, a normal hit deals 9 to 19, a
			// critical one 20 to 30.
			damage = power * Random.Range (0.5f, 1) - targetStats.curDefense;
		}
		if (damage <= 1) {
			damage = 1;
		}
		BattleText.TriggerDamageText (DataManager.ParseLongInteger ((long)damage), targetActions.transform.position - Vector3.forward, critChance);
		// Damage is truncated to a whole number, so 9.7 removes 9 health.
		targetStats.curHealth -= (long)damage;
		targetActions.hit = true;
		Destroy (gameObject);
	}
}
