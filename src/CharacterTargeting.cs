/*
 * Each frame, this rebuilds targets from scratch with the live fighters of the opposing tag, then
 * sorts them by distance from this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterTargeting : MonoBehaviour
{
	// the live fighters of the other side, nearest first
	public List<Transform> targets = new List<Transform> ();

	void Update ()
	{
		// Any tag other than Player targets the players.
		string opponentTag = tag == "Player" ? "Enemy" : "Player";
		targets.Clear ();
		foreach (GameObject fighter in GameObject.FindGameObjectsWithTag (opponentTag)) {
			CharacterActions actions = fighter.GetComponent<CharacterActions> ();
			if (actions != null && !actions.dead) {
				targets.Add (fighter.transform);
			}
		}
		targets.Sort ((a, b) => Vector3.Distance (transform.position, a.position).CompareTo (Vector3.Distance (transform.position, b.position)));
	}
}
