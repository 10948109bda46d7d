using UnityEngine;

[System.Serializable]
public class PowerUp {

	public PowerUpType type;
	public string itemName;
	public int price;
	public string desc;
	public string sprName;

	/// <summary>
	/// The count is the one PersistenData keeps, which the game shows and spends.
	/// </summary>
	public int Amount
	{
		get
		{
			if (type == PowerUpType.Heal)
				return PersistenData.HealPowerUps;
			if (type == PowerUpType.Immortal)
				return PersistenData.ImmoPowerUps;
			return PersistenData.FreezePowerUps;
		}
		set
		{
			if (type == PowerUpType.Heal)
				PersistenData.HealPowerUps = value;
			else if (type == PowerUpType.Immortal)
				PersistenData.ImmoPowerUps = value;
			else
				PersistenData.FreezePowerUps = value;
		}
	}
}
