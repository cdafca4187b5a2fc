using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The challenge info window; ChallengeSelect fills its texts.
/// </summary>
public class UIChallengeInfoPanel : MonoBehaviour
{
	public Text status_location, status_waves, status_reward;
	public Challenge challenge;
	public int cost;

	public void AddChallenge (Challenge challengeInfo)
	{
		challenge = challengeInfo;
	}

	public void SetCost (int energyCost)
	{
		cost = energyCost;
	}

	// The accept button.
	public void AcceptChallenge ()
	{
		Accept (challenge, cost);
	}

	// With enough game energy the cost is spent and the challenge's scene loads.
	public static void Accept (Challenge challengeInfo, int energyCost)
	{
		if (DataManager.GetGameEnergy () >= energyCost) {
			DataManager.AddEnergy (-energyCost);
			SceneManager.LoadScene (challengeInfo.sceneName);
		} else {
			Debug.Log ("Not Enough Energy");
		}
	}
}
