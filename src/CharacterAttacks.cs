using UnityEngine;

/// <summary>
/// The fighter's moves; one left unset is a move the fighter lacks.
/// </summary>
public class CharacterAttacks : MonoBehaviour
{
	public PhysicalAttack combo, rushAttack, avoidAttack;
	public EnergyAttack smallBlast, bigBlast;
}
