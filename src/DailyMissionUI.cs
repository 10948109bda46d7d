/*
 * Opens the panel and fills item i from today's mission i. The mission array must hold at least as
 * many entries as there are items.
 */
using UnityEngine;

public class DailyMissionUI : GameUI
{
    public DailyMissionPrefab[] prefabs;

    public void Show()
    {
        base.Show();
        ShowMissions();
    }

    public void ShowMissions()
    {
        // Items pair with today's missions by index.
        Mission[] missions = Game.instance.dailyMission.missions;
        for (int i = 0; i < prefabs.Length; i++)
        {
            prefabs[i].SetItem(missions[i]);
        }
    }
}
