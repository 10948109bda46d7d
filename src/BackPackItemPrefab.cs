/*
 * A backpack button that asks its BackpackUI to equip the weapon with its id.
 */
using UnityEngine;

public class BackPackItemPrefab : MonoBehaviour 
{
    public int id;
    public BackpackUI backpack;

    public void ClickThisItem()
    {
        backpack.EquipWeapon(id);
    }
}
