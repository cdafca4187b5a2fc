using UnityEngine;
using UnityEngine.UI;

public class CharacterSelection : MonoBehaviour
{
	public string characterName;
	public Text buttonText;

	// Update is called once per frame
	void Update ()
	{
		if (IsSelected ()) {
			buttonText.text = "Selected";
		} else {
			buttonText.text = "Select";
		}
	}

	// is the character initlialized
	bool IsInitialized ()
	{
		// Checks the character currently stored, so call it only after SetCharacter.
		if (PlayerPrefs.GetString (DataManager.GetCharacter () + "Init") != "True")
			return false;
		return true;
	}

	// initialize player stuff
	void InitCharacter ()
	{
		// Starts a newly chosen character at level 1 with no experience.
		DataManager.SetStat (DataManager.level, 1);
		DataManager.SetStat (DataManager.currentExp, 0);
		DataManager.SetStat (DataManager.expToLevelUp, DataManager.defaultExpToLevelUp);
		PlayerPrefs.SetString (DataManager.GetCharacter () + "Init", "True");
	}

	// is this character selected / in use 
	bool IsSelected ()
	{
		if (DataManager.GetCharacter () != characterName)
			return false;
		return true;
	}

	// Once selected, do the following below
	public void SelectCharater ()
	{
		// Selecting the current character again does nothing, so its stats are never reset.
		if (!this.IsSelected ()) {
			DataManager.SetCharacter (characterName);
			if (!IsInitialized ()) {
				InitCharacter ();
			}
		} 
	}
	// clear all data from player prefs
	public void DeleteAll(){
		// Erases every saved key, including progress, scroll positions and the init flags.
		PlayerPrefs.DeleteAll ();
	}
}
