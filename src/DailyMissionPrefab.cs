/*
 * Shows one mission's description, progress, reward and state. It pays the reward into the saved
 * coins once, after the mission is done.
 */
using UnityEngine;

public class DailyMissionPrefab : MonoBehaviour
{

	public UILabel lbDesc;
	public UILabel lbProgress;
	public UILabel lbReward;
	public GameObject buttonCollect;
	public GameObject collectedObject;

	Mission mission;


	public void SetItem(Mission mission)
	{
		this.mission = mission;
		lbDesc.text = mission.Description;
		// Progress is floored for display: 2.7 of 5 shows as "2/5".
		lbProgress.text = Mathf.FloorToInt(mission.CurrentProgress) + "/" + mission.Amount;
		lbReward.text = "+" + mission.Reward;
		buttonCollect.SetActive(mission.IsDone && !mission.Collected);
		collectedObject.SetActive(mission.Collected);
	}

	public void ClickItem() {
		// Only a finished mission can be collected, and only once.
		if (!mission.IsDone || mission.Collected)
			return;
		PersistenData.Coin += mission.Reward;
		mission.Collected = true;
		// Redrawing hides the collect button and shows the collected mark.
		SetItem(mission);
	}
}
