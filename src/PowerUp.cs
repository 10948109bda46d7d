using UnityEngine;

[System.Serializable]
public class PowerUp {

	public PowerUpType type;
	public string itemName;
	public int price;
	public string desc;
	public string sprName;

	public string PrefKey
	{
		get
		{
			// The key is "PowerUp" plus the enum name, and the amount defaults to 0.
			return "PowerUp" + type.ToString() ;
		}
	}

	public int Amount
	{
		get
		{
			return PlayerPrefs.GetInt(PrefKey, 0);
		}
		set
		{
			PlayerPrefs.SetInt(PrefKey, value);
		}
	}
}
