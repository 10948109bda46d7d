/*
 * Serializable map rotation. ResetSessionData appends each map id from the pool, shuffles the list
 * with Fisher–Yates, and takes the first id. Each NextSession counts one session and takes the
 * next id. Every id taken moves to the back, so the list keeps cycling in the shuffled order.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class GameSession
{
    public int currentMapID;
    public int sessionCount;
    public List<int> availableMapIDs;

    public GameSession()
    {
        availableMapIDs = new List<int>();
    }

    public void ResetSessionData(Map[] pool)
    {
        foreach (var map in pool)
        {
            // Ids are appended to whatever the list already holds.
            availableMapIDs.Add(map.id);
        }

        //shuffle cards
        int n = availableMapIDs.Count;
        while (n > 1)
        {
            n--;
            // Random.Range with ints excludes its upper bound, so k falls in 0..n, which the
            // Fisher–Yates swap requires.
            int k = UnityEngine.Random.Range(0, n + 1);
            int value = availableMapIDs[k];
            availableMapIDs[k] = availableMapIDs[n];
            availableMapIDs[n] = value;
        }

        currentMapID = GetNextMap();
        sessionCount = 0;
    }

    public void NextSession()
    {
        sessionCount++;
        currentMapID = GetNextMap();
    }

    private int GetNextMap()
    {
        // Throws if the list is empty. Example: [3, 1, 2] returns 3 and leaves [1, 2, 3].
        int mapID = availableMapIDs[0];
        availableMapIDs.Remove(mapID);
        availableMapIDs.Add(mapID);

        return mapID;
    }
}
