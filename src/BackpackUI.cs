/*
 * Shows the player's stored weapons as buttons and toggles a tweened backpack panel. Picking one
 * removes it from the list and spawns it for the player. A button shows only when its id is in the
 * list, and the whole group hides when none match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class BackpackUI : MonoBehaviour
{
    public TweenAlpha backpackTweener;
    public UIGrid backpackGrid;
    public GameObject backPackGroup;
    public UILabel lbGuide;
    public BackPackItemPrefab[] listItems;

    public Game game;
    private bool show = false;
    private List<int> backPackWeapons = new List<int>();

    private void Start()
    {
        backpackTweener.ResetToBeginning();
    }
    public void InitBackPack(List<int> weapons)
    {
        // The list is kept by reference, so removals in EquipWeapon also change the caller's list.
        backPackWeapons = weapons;
        SetBackPackButtons();
    }

    private void SetBackPackButtons()
    {
        bool anyShown = false;
        foreach (var item in listItems)
        {
            item.gameObject.SetActive(backPackWeapons.Contains(item.id));
            if (item.gameObject.activeSelf)
                anyShown = true;
        }
        backpackGrid.Reposition();
        backPackGroup.SetActive(anyShown);
    }
    public void ClickBackPack()
    {
        if (!show)
        {
            ShowBackPack();
        }    
        else
            HideBackPack();
    }

    private void ShowBackPack()
    {
        show = true;
        backpackTweener.PlayForward();
        lbGuide.gameObject.SetActive(true);
    }

    private void HideBackPack()
    {
        show = false;
        backpackTweener.PlayReverse();
        lbGuide.gameObject.SetActive(false);
    }

    public void EquipWeapon(int id)
    {
        // A frozen player cannot equip, and the list stays unchanged.
        if (game.playerController.info.freeze)
            return;
        // Removes only the first occurrence, so a duplicated id keeps its button.
        backPackWeapons.Remove(id);
        SetBackPackButtons();
        game.SpawnWeapon(id, game.playerController.info, Vector3.zero, true);
        // Toggles the panel, so an equip made from the open panel closes it.
        ClickBackPack();
    }
}
