using UnityEngine;

/// <summary>
/// A melee attack. Its object's name is the animator bool, and its animator states are named
/// "name_n_end" and "name_final".
/// </summary>
public class PhysicalAttack : MonoBehaviour
{
	public float attackRange = 1.5f;
	public float rushDistanceReq = 4; // a rush needs the target this far away, up to 4 more
	public float energyCost = 20;
	public float attackTeleportDistance = 1;
}
