using UnityEngine;

public class AchievementController : MonoBehaviour
{
	// records this object's achievement as unlocked in the saved data
	public void TriggerAchivement ()
	{
		DataManager.UnlockItem (gameObject.name);
	}
}
