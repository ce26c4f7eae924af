using UnityEngine;

/// <summary>
/// A loadout slot of the trap shop: a trap dropped here is saved as the slot's trap for the levels.
/// </summary>
public class DropContainer : MonoBehaviour
{
    [HideInInspector]
    public TrapShopController trapShop;
    public UISprite spr_TrapIcon;

    public void InsertTrap(TrapItem item)
    {
        // The slot number is the container's place in the shop's list, as the saved keys use it.
        int slot = trapShop.dropContainers.IndexOf(this);
        trapShop.trapsChosen[slot] = item.id;
        PlayerPrefs.SetInt(PrefsKeys.SelectedTrapSlot(slot.ToString()), item.id);
        spr_TrapIcon.spriteName = PrefsKeys.TrapIconColor(item.id.ToString());
    }
}
