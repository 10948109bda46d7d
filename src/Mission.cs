/*
 * Daily mission whose state lives entirely in PlayerPrefs under keys suffixed with missionOrder,
 * so instances with the same order share one saved record. The typed constructor rolls a new
 * mission and writes it to storage. The order-only constructor restores a saved mission by reading
 * its stored type. Description and Reward are computed from the stored Amount, and IsDone compares
 * it with the stored progress.
 */
using System;
using UnityEngine;


[System.Serializable]
public class Mission
{
    public int missionOrder;
    public MissionType type;

    public Mission(int missionOrder, MissionType type)
    {
        this.missionOrder = missionOrder;
        this.type = type;

        // Every property assignment in this constructor writes straight to PlayerPrefs,
        // overwriting any mission saved under this order.
        CurrentProgress = 0;
        IntType = (int)type;

        switch (type)
        {
            case MissionType.Kill:
                // Random.Range with int arguments excludes its upper bound, so a Kill target is 18
                // to 29. Shoot amounts are 400 to 600 in steps of 100.
                Amount = UnityEngine.Random.Range(18, 30);
                break;
            case MissionType.Shoot:
                Amount = 100 * UnityEngine.Random.Range(4, 7);
                break;
            case MissionType.ClearWave:
                Amount = UnityEngine.Random.Range(12, 20);
                break;
            case MissionType.DealDamage:
                Amount = 1000 * UnityEngine.Random.Range(6, 10);
                break;
            case MissionType.Run:
                Amount = 100 * UnityEngine.Random.Range(18, 30);
                break;
            case MissionType.PickUpWeapon:
                Amount = UnityEngine.Random.Range(15, 31);
                break;
            case MissionType.Headshot:
                Amount = UnityEngine.Random.Range(30, 60);
                break;
        }

        Collected = false;
    }

    public Mission(int missionOrder)
    {
        this.missionOrder = missionOrder;
        // Only the type is read back here; the other properties read PlayerPrefs on each access.
        type = (MissionType)IntType;
    }

    string PrefKeyProgress
    {
        get { return "DailyMissionProgress" + missionOrder; }
    }

    string PrefKeyCollect
    {
        get { return "DailyMissionCollect" + missionOrder; }
    }

    string PrefKeyAmount
    {
        get { return "DailyMissionAmount" + missionOrder; }
    }

    string PrefKeyType
    {
        get { return "DailyMissionType" + missionOrder; }
    }

    public float CurrentProgress
    {
        get { return PlayerPrefs.GetFloat(PrefKeyProgress, 0); }
        set { PlayerPrefs.SetFloat(PrefKeyProgress, value); }
    }

    public float Amount
    {
        get { return PlayerPrefs.GetFloat(PrefKeyAmount, 0); }
        set { PlayerPrefs.SetFloat(PrefKeyAmount, value); }
    }

    public int IntType
    {
        get { return PlayerPrefs.GetInt(PrefKeyType, 0); }
        set { PlayerPrefs.SetInt(PrefKeyType, value); }
    }

    public bool Collected
    {
        get { return PlayerPrefs.GetInt(PrefKeyCollect, 0) == 1; }
        set
        {
            // Setting true is ignored until progress reaches Amount, so an unfinished mission
            // can't be marked collected. Setting false always clears the flag.
            if (value && IsDone)
            {
                PlayerPrefs.SetInt(PrefKeyCollect, 1);
            }
            else if (!value)
            {
                PlayerPrefs.SetInt(PrefKeyCollect, 0);
            }
        }
    }

    public string Description
    {
        get
        {
            string des = string.Empty;
            switch (type)
            {
                case MissionType.Kill:
                    des = string.Format(Game.instance.language.UsingPack["mission0"].Value, Amount);
                    break;
                case MissionType.Shoot:
                    des = string.Format(Game.instance.language.UsingPack["mission1"].Value, Amount);
                    break;
                case MissionType.ClearWave:
                    des = string.Format(Game.instance.language.UsingPack["mission2"].Value, Amount);
                    break;
                case MissionType.DealDamage:
                    des = string.Format(Game.instance.language.UsingPack["mission3"].Value, Amount);
                    break;
                case MissionType.Run:
                    // Run amounts are rounded to an int for display, while the other cases pass
                    // the float Amount as it is.
                    des = string.Format(Game.instance.language.UsingPack["mission4"].Value, Mathf.RoundToInt(Amount));
                    break;
                case MissionType.PickUpWeapon:
                    des = string.Format(Game.instance.language.UsingPack["mission5"].Value, Amount);
                    break;
                case MissionType.Headshot:
                    des = string.Format(Game.instance.language.UsingPack["mission6"].Value, Amount);
                    break;
            }
            return des;
        }
    }

    public int Reward
    {
        get
        {
            int reward = 0;

            switch (type)
            {
                case MissionType.Kill:
                    // Rewards scale linearly with Amount. A Kill target of 20 gives 1000, and a
                    // DealDamage target of 6000 gives 720.
                    reward = Mathf.RoundToInt(50.0f * Amount);
                    break;
                case MissionType.Shoot:
                    reward = Mathf.RoundToInt(1.5f * Amount);
                    break;
                case MissionType.ClearWave:
                    reward = Mathf.RoundToInt(125 * Amount);
                    break;
                case MissionType.DealDamage:
                    reward = Mathf.RoundToInt(0.12f * Amount);
                    break;
                case MissionType.Run:
                    reward = Mathf.RoundToInt(0.5f * Amount);
                    break;
                case MissionType.PickUpWeapon:
                    reward = Mathf.RoundToInt(30 * Amount);
                    break;
                case MissionType.Headshot:
                    reward = Mathf.RoundToInt(25 * Amount);
                    break;
            }

            return reward;
        }
    }

    public bool IsDone
    {
        get
        {
            // Progress greater than or equal to the target counts as done. A stored Amount of 0,
            // the PlayerPrefs default, makes this true at once.
            return CurrentProgress >= Amount;
        }
    }
}
