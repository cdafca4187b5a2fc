using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's saved data; everything it keeps goes through PlayerPrefs.
/// </summary>
public static class DataManager
{
	// --- stat keys, kept per character ---
	public const string level = "level";
	public const string currentExp = "currentExp";
	public const string expToLevelUp = "expToLevelUp";
	public const string powerPoints = "powerPoints";
	public const string powerPointsPool = "powerPointsPool";
	public const float defaultExpToLevelUp = 100;

	// --- equip slots ---
	public const string transformationLevel1 = "transformationLevel1";
	public const string transformationLevel2 = "transformationLevel2";
	public const string transformationLevel3 = "transformationLevel3";

	public const int maxGameEnergy = 5;
	public static float characterGravity = 20.0f;
	public static bool rewardDeactivate;
	public static List<string> movesList = new List<string> ();

	// the number of main challenges: Challenges/Challenge-1 up to the last one that exists
	public static int challengeMaxNumber {
		get {
			int count = 0;
			while (Resources.Load ("Challenges/Challenge-" + (count + 1)) != null)
				count++;
			return count;
		}
	}

	// --- challenges ---
	public static int GetChallengeProgress ()
	{
		// Nothing saved means a first run, where challenge 1 is open.
		return PlayerPrefs.GetInt ("Challenge Progress", 1);
	}

	public static void SetChallengeProgress (int progress)
	{
		PlayerPrefs.SetInt ("Challenge Progress", progress);
	}

	public static void SetChallengeIndex (int index)
	{
		PlayerPrefs.SetInt ("Challenge Index", index);
	}

	public static int GetChallengeIndex ()
	{
		return PlayerPrefs.GetInt ("Challenge Index");
	}

	public static void SetSideChallengeIndex (int index)
	{
		PlayerPrefs.SetInt ("Side Challenge Index", index);
	}

	public static int GetSideChallengeIndex ()
	{
		return PlayerPrefs.GetInt ("Side Challenge Index");
	}

	public static void SetChallengeType (bool isMain)
	{
		PlayerPrefs.SetInt ("Main Challenge", isMain ? 1 : 0);
	}

	public static bool IsMainChallenge ()
	{
		return PlayerPrefs.GetInt ("Main Challenge", 1) == 1;
	}

	public static void SetCurrentChallengeLevel (string challengeLevel)
	{
		PlayerPrefs.SetString ("Current Challenge Level", challengeLevel);
	}

	public static string GetCurrentChallengeLevel ()
	{
		return PlayerPrefs.GetString ("Current Challenge Level");
	}

	public static void SetChallengeList (string challengeName)
	{
		PlayerPrefs.SetString ("Challenge List", challengeName);
	}

	public static void TriggerLevelComplete (string challengeLevel)
	{
		PlayerPrefs.SetString (challengeLevel + " Complete", "True");
	}

	public static bool IsChallengeComplete (string challengeLevel)
	{
		return PlayerPrefs.GetString (challengeLevel + " Complete") == "True";
	}

	// --- items ---
	public static void UnlockItem (string itemName)
	{
		PlayerPrefs.SetString (itemName + " Unlocked", "True");
	}

	public static bool IsItemUnlocked (string itemName)
	{
		return PlayerPrefs.GetString (itemName + " Unlocked") == "True";
	}

	// --- character ---
	public static void SetCharacter (string characterName)
	{
		PlayerPrefs.SetString ("Character", characterName);
	}

	public static string GetCharacter ()
	{
		return PlayerPrefs.GetString ("Character");
	}

	// Stats are saved under the current character's name, so each character keeps its own.
	public static void SetStat (string key, float value)
	{
		PlayerPrefs.SetFloat (GetCharacter () + " " + key, value);
	}

	public static float GetStat (string key)
	{
		return PlayerPrefs.GetFloat (GetCharacter () + " " + key);
	}

	// the move equipped in a slot of the current character, empty when none is
	public static string GetEquip (string slot)
	{
		return PlayerPrefs.GetString (GetCharacter () + " " + slot);
	}

	public static void InitMovesList ()
	{
		movesList.Clear ();
		foreach (string slot in new[] { transformationLevel1, transformationLevel2, transformationLevel3 }) {
			if (GetEquip (slot) != string.Empty)
				movesList.Add (GetEquip (slot));
		}
	}

	// --- energy ---
	public static void SetGameEnergy (int energy)
	{
		PlayerPrefs.SetInt ("Game Energy", energy);
	}

	public static int GetGameEnergy ()
	{
		return PlayerPrefs.GetInt ("Game Energy");
	}

	public static void AddEnergy (int energy)
	{
		SetGameEnergy (GetGameEnergy () + energy);
	}

	// --- stage ---
	// a damage number with its thousands grouped, such as 12,345
	public static string ParseLongInteger (long value)
	{
		return value.ToString ("N0", CultureInfo.InvariantCulture);
	}

	// Called at a stage's start: rewards drop again until the stage ends.
	public static void DeactivateRewardsLogic ()
	{
		rewardDeactivate = false;
	}
}
