/*
 * Keeps saved game state in PlayerPrefs behind static properties, each with its own key and a
 * default used when nothing is stored. The Coin, Language and Music setters write first and then
 * call static callbacks with the new value, which lets panels such as ShopCoinUI react. Daily
 * rewards, unlocked items and adventure stars are each stored as a single colon-separated string
 * that is split on every read and rewritten in full on every change.
 */
using System;
using UnityEngine;

public class PersistenData {

	/// <summary>
	/// Subscribers get the value just written. Because these are static, a subscriber must remove
	/// itself when it is destroyed.
	/// </summary>
	public static Action<int> OnCoinChange;
	public static Action<int> OnLanguageChange;
	public static Action<bool> OnMusicChange;


	/// <summary>
	/// A compound update such as Coin += n reads the stored total, writes the new one and then
	/// fires OnCoinChange with it.
	/// </summary>
	public static int Coin
	{
		get
		{
			return PlayerPrefs.GetInt("UserCoin", 0);
		}
		set
		{
			PlayerPrefs.SetInt("UserCoin", value);
			if (OnCoinChange != null) 
				OnCoinChange(value);
		}
	}

	public static bool Sound {
		get {
			// Stored as 1 or 0 with a default of 1, so sound starts on. Any stored value other
			// than 1 reads as off.
			return PlayerPrefs.GetInt("Sound", 1) == 1;
		}
		set {
			PlayerPrefs.SetInt("Sound", value == false ? 0 : 1);
		}
	}

	public static bool Music {
		get {
			return PlayerPrefs.GetInt("Music", 1) == 1;
		}
		set {
			PlayerPrefs.SetInt("Music", value == false ? 0 : 1);
			if (OnMusicChange != null)
				OnMusicChange (value);
		}
	}

	public static int Language {
		get {
			return PlayerPrefs.GetInt("Language", 0);
		}
		set {
			PlayerPrefs.SetInt("Language", value);
			if (OnLanguageChange != null)
				OnLanguageChange (value);
		}
	}

	public static int HealPowerUps
	{
		get
		{
			// The power-up counts start at 3 when no value is stored.
			return PlayerPrefs.GetInt("HealPowerUps", 3);
		}
		set
		{
			PlayerPrefs.SetInt("HealPowerUps", value);
		}
	}

	public static int ImmoPowerUps
	{
		get
		{
			return PlayerPrefs.GetInt("ImmoPowerUps", 3);
		}
		set
		{
			PlayerPrefs.SetInt("ImmoPowerUps", value);
		}
	}

	public static int FreezePowerUps
	{
		get
		{
			return PlayerPrefs.GetInt("FreezePowerUps", 3);
		}
		set
		{
			PlayerPrefs.SetInt("FreezePowerUps", value);
		}
	}

	//////////////////////////////////////////////
	///
	/// REWARD
	/// 
	/// /////////////////////////////////////////

	public static DateTime DailyRewardDay {
		get {
			// The stored string holds year:month:day:progress. Only the first three parts are used
			// here, and with nothing stored the fallback parses to a fixed past date.
			string[] datas = PlayerPrefs.GetString ("DailyRewardDay", "1990:1:1:0").Split (DAILY_REWARD_SPLITTER);
			int year = int.Parse (datas [0]);
			int month = int.Parse (datas [1]);
			int day = int.Parse (datas [2]);

			return new DateTime (year, month, day);
		}
	}

	public static int DailyRewardProgress {
		get {
			// Reads the same key as DailyRewardDay but uses only the fourth part. With nothing
			// stored, the progress is -1.
			string[] datas = PlayerPrefs.GetString ("DailyRewardDay", "1990:1:1:-1").Split (DAILY_REWARD_SPLITTER);
			return Int32.Parse (datas [3]);
		}
	}

	public static void SaveRewardProgress(int saveProg) {
		// Stamps the current local date together with the given progress, replacing any earlier
		// record.
		string registerDay = string.Format ("{0}:{1}:{2}:{3}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, saveProg);
		Debug.Log (registerDay);

		PlayerPrefs.SetString("DailyRewardDay", registerDay);
	}
	//@@@@@@@@@@@@@@CONST@@@@@@@@@@@@@
	private const char DAILY_REWARD_SPLITTER = ':';

	//////////////////////////////////////////////
	///
	/// ItemUnlock
	/// 
	/// /////////////////////////////////////////
	private static string[] UnlockedItemData
	{
		get
		{
			// With nothing stored, Split returns one empty entry. The first item added is
			// therefore saved after a leading separator, as in ":Weapon3".
			return PlayerPrefs.GetString("UnlockedItemData", string.Empty).Split(':');
		}
		set
		{
			string itemData = string.Join(":", value);
			PlayerPrefs.SetString("UnlockedItemData", itemData);
		}
	}

	public static bool checkHasItem(string value)
	{
		// A plain linear scan with exact string equality over every unlocked key.
		string[] allItems = UnlockedItemData;
		foreach (string i in allItems) {
			if (i.Equals(value))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Duplicates are ignored. Otherwise the list is copied into an array one longer, the new key
	/// is appended, and the whole joined string is rewritten.
	/// </summary>
	public static void addNewPurchaseData(string value)
	{
		if (checkHasItem(value))
			return;

		string[] currentItems = UnlockedItemData;
		string[] allItems = new string[currentItems.Length + 1];
		currentItems.CopyTo(allItems, 0);

		allItems [allItems.Length - 1] = value;
		UnlockedItemData = allItems;
	}

	//@@@@@@@@@@@@@@WEAPON@@@@@@@@@@@@@@

	public static int UsingWeapon
	{
		get
		{
			// A value of -1 means no weapon is equipped.
			return PlayerPrefs.GetInt("UsingWeapon", -1);
		}
		private set
		{
			PlayerPrefs.SetInt("UsingWeapon", value);
		}
	}
	public static void UseWeapon(int weaponID)
	{
		// -1 clears the weapon. Any other id is equipped only when its key, such as "Weapon3" for
		// id 3, is unlocked, so a locked id leaves the current weapon unchanged.
		if (weaponID == -1)
		{
			StopUseWeapon();
			return;
		}

		string weaponKey = ShopItemType.Weapon + "" + weaponID;
		if (checkHasItem(weaponKey)) {
			UsingWeapon = weaponID;
		}
	}
	private static void StopUseWeapon()
	{
		UsingWeapon = -1;
	}


	//@@@@@@@@@@@@@@ADVENTURE@@@@@@@@@@@@@@

	private static string getKeyAdventure(int id)
	{
		return "Adventure" + id;
	}

	public static int GetAdventureStarCount(int adventureID) {
		// Adds up the level stars and skips -1 entries, which mark unplayed levels. For example,
		// 3:2:-1 sums to 5.
		int finalStar = 0;
		int[] levelStars = GetAdventureStars (adventureID);
		foreach (int star in levelStars) {
			if (star != -1)
				finalStar += star;
		}
		return finalStar;
	}
	public static int[] GetAdventureStars(int adventureID) {
		// With nothing stored, an adventure has eight levels that are all -1. Each part is parsed
		// to an int.
		string listLevelStarData = PlayerPrefs.GetString(getKeyAdventure(adventureID), "-1:-1:-1:-1:-1:-1:-1:-1");
		int[] returnValue = new int[listLevelStarData.Split(':').Length];
		for (int i = 0; i < returnValue.Length; i++)
		{
			returnValue [i] = int.Parse (listLevelStarData.Split (':') [i]);
		}
		return returnValue;
	}
	public static void SetLevelStar(int adventureID, int levelID, int newStar) {
		int[] levelStars = GetAdventureStars (adventureID);
		// A score only ever rises. With 2 stars stored, a newStar of 1 keeps 2. levelID must fall
		// within the stored level count.
		if (levelStars [levelID] < newStar) {
			levelStars [levelID] = newStar;
		}

		string[] StringStars = new string[levelStars.Length];
		for (int i = 0; i < StringStars.Length; i++)
		{
			StringStars [i] =levelStars[i]+"";
		}
		// The full star list is joined back with colons and overwrites the adventure's key.
		string valueToSave = string.Join (":", StringStars);
		PlayerPrefs.SetString (getKeyAdventure (adventureID), valueToSave);
	}

}
