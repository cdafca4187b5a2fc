/*
 * Drives one challenge button, recomputing every frame whether it is unlocked and how it is
 * labelled and coloured. A main entry (no parent) unlocks once the saved challenge progress
 * reaches its index. A side entry unlocks when its parent's isCompleted is set, and takes its main
 * number from that parent. OpenInfoWindow loads the matching Challenge prefab, records the
 * selection in DataManager and fills a new info panel from the prefab's data.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeSelect : MonoBehaviour
{ 
	public GameObject parent;
	public int challengeIndex;
	public int mainParentIndex;
	public bool isMainChallenge = true;
	public bool isCompleted;
	public bool isUnlocked;

	// --- text area ---
	public Color completedChallengeColor;
	public Color uncompletedChallengeColor;

	// --- obj ---
	public GameObject iconLocked;
	public GameObject challangeInfoPanel;
	public Text text_challengeNumber;
	public Button button;

	/// <summary>
	/// Completion is read only here, so a later change to the saved completion state is not seen
	/// until this object is recreated.
	/// </summary>
	private void Awake ()
	{
		// check whether this challenge has already been completed
		isCompleted = DataManager.IsChallengeComplete (gameObject.name);
	}

	// Update is called once per frame
	void Update ()
	{
		if (parent == null) {
			// With progress 3, indices 1 to 3 are unlocked and index 4 stays locked.
			if (DataManager.GetChallengeProgress () < challengeIndex) { // if your challenge index is currently bigger than your challenge progress
				isUnlocked = false; // the challenge is not unlocked
				text_challengeNumber.gameObject.SetActive (false);
				iconLocked.SetActive (true);
			} else {
				isUnlocked = true; // otherwise it is unlocked
				text_challengeNumber.gameObject.SetActive (true);
				iconLocked.SetActive (false);
				if (isCompleted) {
					button.GetComponent<Outline> ().effectColor = completedChallengeColor;
					text_challengeNumber.color = completedChallengeColor;
				} else {
					button.GetComponent<Outline> ().effectColor = uncompletedChallengeColor;
					text_challengeNumber.color = uncompletedChallengeColor;
				}
			}
			text_challengeNumber.text = string.Empty + challengeIndex;
		} else {
			ChallengeSelect challengeParent = parent.GetComponent<ChallengeSelect> ();
			if (challengeParent.isCompleted) {
				isUnlocked = true;
				// Only the completed colour is applied on this path, so an unlocked but
				// uncompleted side entry keeps its existing colours.
				if (isCompleted) {
					button.GetComponent<Outline> ().effectColor = completedChallengeColor;
					text_challengeNumber.color = completedChallengeColor;
				}
			} else {
				isUnlocked = false;
			}
			iconLocked.SetActive (false);
			text_challengeNumber.gameObject.SetActive (isUnlocked);
			button.gameObject.SetActive (isUnlocked);
			// A parent that is itself a side entry passes on its own mainParentIndex, so every
			// entry down a chain shows the root's number. With root index 3 and this index 2, the
			// label reads "3 - 2".
			if (challengeParent.parent != null) {
				mainParentIndex = challengeParent.mainParentIndex;
				text_challengeNumber.text = challengeParent.mainParentIndex + " - " + challengeIndex;
			} else {
				mainParentIndex = challengeParent.challengeIndex;
				text_challengeNumber.text = mainParentIndex + " - " + challengeIndex;
			}
		}
	}

	// open the challenge window if unlocked
	public void OpenInfoWindow ()
	{
		if (isUnlocked) {
			Challenge challengeInfo;
			// Check what challenge this button reps, then store details of the challenge..
			if(isMainChallenge) {
				// Main index 4 loads Challenges/Challenge-4, and side index 2 under main 4 loads
				// Challenges/Challenge-4-2.
				GameObject challengeObject = Resources.Load ("Challenges/Challenge-" + challengeIndex) as GameObject;
				challengeInfo = challengeObject.GetComponent<Challenge> ();
				DataManager.SetChallengeIndex (challengeIndex);
			} else {
				GameObject challengeObject = Resources.Load ("Challenges/Challenge-" + mainParentIndex + "-" + challengeIndex) as GameObject;
				challengeInfo = challengeObject.GetComponent<Challenge> ();
				DataManager.SetChallengeIndex (mainParentIndex);
				DataManager.SetSideChallengeIndex (challengeIndex);
			}
			Debug.Log ("Challenge-" + DataManager.GetChallengeIndex () + "-" + DataManager.GetSideChallengeIndex ());
			//Init the challenge details;
			GameObject challengeInfoPanelInstance = Instantiate (challangeInfoPanel);
			UIChallengeInfoPanel challengeInfoPanelScript = challengeInfoPanelInstance.GetComponent<UIChallengeInfoPanel> ();
			challengeInfoPanelScript.AddChallenge (challengeInfo);
			//pass in the cost...
			challengeInfoPanelScript.SetCost (1);
			challengeInfoPanelScript.status_location.text = string.Empty + challengeInfo.sceneName;
			// An empty waves array only logs an error and leaves the waves text as it was.
			if (challengeInfo.waves.Length > 0) {
				challengeInfoPanelScript.status_waves.text = string.Empty + challengeInfo.waves.Length;
			} else {
				Debug.LogError ("Challenge cannot have 0 waves");
			}
			// The reward name is shown until DataManager reports that name as unlocked.
			if (challengeInfo.unlockable != null) {
				if (!DataManager.IsItemUnlocked (challengeInfo.unlockable.name)) {
					challengeInfoPanelScript.status_reward.text = string.Empty + challengeInfo.unlockable.name;
				} else {
					challengeInfoPanelScript.status_reward.text = "Reward claimed!";
				}
			} else {
				challengeInfoPanelScript.status_reward.text = "- No reward";
			}
			//set the challengepanel info, so when you hit accept, the challenge will appear
			DataManager.SetChallengeList (challengeInfo.name);
			DataManager.SetChallengeType (isMainChallenge);
			// The button object's name is the same key Awake uses to look up completion.
			DataManager.SetCurrentChallengeLevel (gameObject.name);
		}
	}
}
