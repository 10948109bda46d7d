/*
 * Fills one adventure's panel with its localized name, earned stars over three per level, and an
 * unlock requirement shown only while the all-time total is short of it.
 */
using UnityEngine;

public class AdventureItem : MonoBehaviour
{
    public int id;
    public LevelItem[] items;
    public UILabel lbName;
    public UILabel lbStarCount;
    public UILabel lbRequire;

    public void SetItem(int id, int[] stars, int allTimeStar, int requiredStar, AdventureUI aui)
    {
        this.lbName.text = Game.instance.language.UsingPack["adventure" + id].Value;
        int actualStar = 0;
        // -1 marks a level with no record and adds nothing; stars {3, 1, -1} show 4/9.
        foreach (int star in stars)
            if (star != -1)
                actualStar += star;
        int totalStar = stars.Length * 3;
        this.lbStarCount.text = string.Format("{0}/{1}", actualStar, totalStar);
        this.lbRequire.text = string.Format(Game.instance.language.UsingPack["unlockreq"].Value, requiredStar);
        this.lbRequire.gameObject.SetActive(allTimeStar < requiredStar);

        for (int i = 0; i < this.items.Length; i++)
        {
            // A level is enabled only when the adventure is unlocked and its stars are not -1;
            // stars needs at least items.Length entries.
            this.items[i].SetItem(id, i, stars[i], allTimeStar >= requiredStar && stars[i] > -1, aui);
        }
    }
}
