using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps today's missions: a new set of distinct types on the first check of a day, the saved set
/// on later checks.
/// </summary>
public class DailyMissionController : MonoBehaviour
{
    public int missionCount = 3;
    public Mission[] missions;

    public void CheckMissions()
    {
        missions = new Mission[missionCount];
        if (PersistenData.DailyRewardDay != DateTime.Today)
        {
            List<MissionType> types = new List<MissionType>((MissionType[])Enum.GetValues(typeof(MissionType)));
            for (int i = 0; i < missionCount; i++)
            {
                int pick = UnityEngine.Random.Range(0, types.Count);
                missions[i] = new Mission(i, types[pick]);
                types.RemoveAt(pick);
            }
            // Stamps today, so the next check reloads these missions.
            PersistenData.SaveRewardProgress(0);
        }
        else
        {
            for (int i = 0; i < missionCount; i++)
                missions[i] = new Mission(i);
        }
    }

    public void AddMissionProgress(MissionType type, float value)
    {
        if (missions == null)
            return;
        foreach (Mission mission in missions)
        {
            if (mission.type == type && !mission.IsDone)
                mission.CurrentProgress = Mathf.Min(mission.CurrentProgress + value, mission.Amount);
        }
    }
}
