using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's data: adventures, the weapons on sale and the power-ups.
/// </summary>
public class Storage : MonoBehaviour
{
    public static Storage instance;

    public List<AdventureData> adventures;
    public List<Weapon> weapons;
    public List<PowerUp> powerUps;

    private void Awake()
    {
        instance = this;
    }
}
