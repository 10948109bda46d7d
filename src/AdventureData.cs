using System;

/// <summary>
/// Data represent Adventure levels
/// </summary>
[Serializable]
public class AdventureData
{
    /// <summary>
    /// Total stars across all adventures needed before this group's levels unlock.
    /// </summary>
    public int requiredStars;
    public int[] connectedPrefabID;
}
