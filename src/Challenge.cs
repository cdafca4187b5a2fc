/*
 * Data for one challenge: scene name, waves and optional unlockable reward.
 */
using UnityEngine;

public class Challenge : MonoBehaviour
{
	public string sceneName;
	public GameObject[] waves;
	public GameObject unlockable;
}
