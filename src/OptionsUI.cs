/*
 * Shows and edits the stored sound, music and language settings. Start copies the current values
 * onto the labels and sprites, and each button changes PersistenData before refreshing its own
 * display. Sound and music each drive two matching sets of sprite and label, and both sets are
 * always written together. The on/off text comes from the active language pack, so
 * Game.instance.language must be loaded before Start runs. ClickShow replays the scale tween from
 * its start each time the panel opens.
 */
using UnityEngine;

public class OptionsUI : GameUI {

	public UISprite sprSound;
	public UISprite sprMusic;

	public UILabel lbSound;
	public UILabel lbMusic;

	public UISprite sprSound2;
	public UISprite sprMusic2;

	public UILabel lbSound2;
	public UILabel lbMusic2;

	public UILabel lbLanguage;
	public string[] allLanguages;

	public TweenScale tweener;


	/// <summary>
	/// Each refresh reads PersistenData directly, so the panel shows whatever is already stored
	/// when it first appears.
	/// </summary>
	void Start() {
		checkShowSound();
		checkShowMusic();
		checkShowLanguage();
	}

	public void ClickShow() {
		Show();
		tweener.ResetToBeginning();
		tweener.PlayForward();
	}
	public void ClickHide() {
		Hide();
	}


	/// <summary>
	/// Both the primary and the second set of controls get the same colour and text, so the two
	/// copies never disagree. The text is looked up by the "on" and "off" keys in the current pack.
	/// </summary>
	public void checkShowSound() {
		if (PersistenData.Sound) {
			sprSound.color = new Color32(38, 147, 40, 255);
			lbSound.text = Game.instance.language.UsingPack["on"].Value;

			sprSound2.color = new Color32(38, 147, 40, 255);
			lbSound2.text = Game.instance.language.UsingPack["on"].Value;
		} else {
			sprSound.color = Color.grey;
			lbSound.text = Game.instance.language.UsingPack["off"].Value;

			sprSound2.color = Color.grey;
			lbSound2.text = Game.instance.language.UsingPack["off"].Value;
		}
	}
	public void checkShowMusic() {
		if (PersistenData.Music) {
			sprMusic.color = new Color32(38, 147, 40, 255);
			lbMusic.text = Game.instance.language.UsingPack["on"].Value;

			sprMusic2.color = new Color32(38, 147, 40, 255);
			lbMusic2.text = Game.instance.language.UsingPack["on"].Value;
		} else {
			sprMusic.color = Color.grey;
			lbMusic.text = Game.instance.language.UsingPack["off"].Value;

			sprMusic2.color = Color.grey;
			lbMusic2.text = Game.instance.language.UsingPack["off"].Value;
		}
	}
	/// <summary>
	/// PersistenData.Language is used directly as an index, so it must lie within allLanguages.
	/// </summary>
	private void checkShowLanguage() {
		lbLanguage.text = allLanguages[PersistenData.Language];
	}

	/// <summary>
	/// Setting Sound raises no callback, unlike Music, so this refresh is the only display update
	/// for the change.
	/// </summary>
	public void SoundButton() {
		if (PersistenData.Sound)
			PersistenData.Sound = false;
		else
			PersistenData.Sound = true;
		checkShowSound();
	}
	public void MusicButton() {
		if (PersistenData.Music)
			PersistenData.Music = false;
		else
			PersistenData.Music = true;
		checkShowMusic();
	}
	/// <summary>
	/// Steps forward and wraps to the first entry. With three languages, index 2 gives 3, which is
	/// not below 3, so it becomes 0. Setting Language fires OnLanguageChange before the label
	/// updates.
	/// </summary>
	public void NextLanguageButton() {
		int langID = PersistenData.Language + 1;
		if (langID >= allLanguages.Length)
			PersistenData.Language = 0;
		else
			PersistenData.Language = langID;
		checkShowLanguage();
	}
	/// <summary>
	/// Steps back and wraps to the last entry. With three languages, index 0 gives -1, which
	/// becomes 2.
	/// </summary>
	public void PrevLanguageButton() {
		int langID = PersistenData.Language - 1;
		if (langID < 0)
			PersistenData.Language = allLanguages.Length - 1;
		else
			PersistenData.Language = langID;
		checkShowLanguage();
	}
	/// <summary>
	/// Looks up the GOIAP object in the scene at click time and asks it to restore purchases.
	/// </summary>
	public void RestorePurchaseButton() {
		Debug.Log("im restoring");
		FindObjectOfType<GOIAP>().RestorePurchases();
	}

}
