using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeListSavePosition : MonoBehaviour
{
	public ScrollRect thisScrollRect; // used to save scroll position
	// Use this for initialization
	void Start ()
	{
		GetPosition ();  // initialize position
	}

	// Save the scroll position in player prefs, so that no need to place it back to 0
	public void SavePosition ()
	{
		// Keys use the object name, so two lists with the same name share one saved position.
		PlayerPrefs.SetFloat (gameObject.name + " position x", thisScrollRect.horizontalNormalizedPosition);
		PlayerPrefs.SetFloat (gameObject.name + " position y", thisScrollRect.verticalNormalizedPosition);
	}

	// Get the scroll position from the player prefs
	void GetPosition ()
	{
		float scrollPositionX = PlayerPrefs.GetFloat (gameObject.name + " position x");
		float scrollPositionY = PlayerPrefs.GetFloat (gameObject.name + " position y");

		// On the first run the saved values are ignored and the list starts at x 0, y 0.5; the
		// flag is shared by every list using this script.
		if (PlayerPrefs.GetString ("Init Challenge List Position") != "True") {
			scrollPositionX = 0;
			scrollPositionY = 0.5f;
			PlayerPrefs.SetString ("Init Challenge List Position", "True");
		}
		thisScrollRect.normalizedPosition = new Vector2 (scrollPositionX, scrollPositionY);
	}
}
