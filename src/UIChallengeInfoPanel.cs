using UnityEngine;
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
}
