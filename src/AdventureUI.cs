/*
 * Sums stars across all stored adventures, opens the first level of each adventure whose
 * requirement is met, fills every AdventureItem and shows the panel. Hiding returns to the menu
 * buttons, and a level pick hands off to Game.LoadGameplay.
 */
using UnityEngine;

public class AdventureUI : GameUI {

    public AdventureItem[] items;

    public void ShowAdventurePanel()
    {
        int allTimeStar = 0;
        for (int i = 0;i < Storage.instance.adventures.Count;i ++)
        {
            int[] stars = PersistenData.GetAdventureStars(i);
            foreach (int star in stars)
                if (star != -1)
                    allTimeStar += star;
        }
        // Indexes adventures by the item index, so adventures needs at least items.Length entries.
        for (int i= 0;i < this.items.Length;i++)
        {
            if (allTimeStar >= Storage.instance.adventures[i].requiredStars)
            {
                int[] stars1 = PersistenData.GetAdventureStars(i);
                // Writing 0 over a negative value makes the first level count as enabled in
                // AdventureItem.
                if (stars1[0] < 0)
                    PersistenData.SetLevelStar(i, 0, 0);
            }
            this.items[i].SetItem(i, PersistenData.GetAdventureStars(i), allTimeStar, Storage.instance.adventures[i].requiredStars, this);
        }
        this.Show();
        SDKManager.GetInstance().AdShowRequest_Unity(7, 1001);
    }

    public void HideAdventurePanel()
    {
        SDKManager.GetInstance().AdShowRequest_Unity(7, 2001);
        this.Hide();
        Game.instance.ShowMenuButtons();
    }

    public void LoadAdventure(int adventureID, int levelID)
    {
        Game.instance.LoadGameplay(Game.GameplayMode.ADVENTURE, adventureID, levelID);
    }
}
