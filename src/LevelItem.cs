/*
 * Shows one level slot in an adventure's level list, either locked or unlocked with its earned
 * stars. SetItem must run before ClickItem, because it stores the AdventureUI that ClickItem calls
 * to start the chosen level.
 */
using UnityEngine;

public class LevelItem : MonoBehaviour {

    public int levelID;
    public int adventureID;
    public GameObject locker;
    public GameObject opener;
    public GameObject star1, star2, star3;
    public UILabel lbName;
    public BoxCollider boxClick;

    private AdventureUI adventureUI;
    private bool unlocked;

    /// <summary>
    /// Locked and unlocked visuals are toggled as a pair, and the click collider follows the unlock
    /// flag. For a locked slot the label and stars are left as they were.
    /// </summary>
    public void SetItem (int adventure, int id, int starCount, bool unlocked, AdventureUI ui)
    {
        this.adventureID = adventure;
        this.levelID = id;
        this.unlocked = unlocked;

        this.adventureUI = ui;

        locker.SetActive(!unlocked);
        opener.SetActive(unlocked);
        boxClick.enabled = unlocked;

        if (unlocked)
        {
            // levelID is zero-based and shown one-based, so id 0 displays "1".
            lbName.text = (id + 1) + string.Empty;
            lbName.color = new Color32(139, 216, 65, 255);

            // Stars fill cumulatively: a starCount of 2 shows star1 and star2 and hides star3, and
            // 0 hides all three.
            star1.SetActive(starCount >= 1);
            star2.SetActive(starCount >= 2);
            star3.SetActive(starCount >= 3);
        }
    }

    public void ClickItem ()
    {
        if (unlocked)
        {
            adventureUI.LoadAdventure(adventureID, levelID);
        }
    }
}
