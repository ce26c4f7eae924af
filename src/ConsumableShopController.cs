using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Store of consumables: each item is bought with gems in the amount chosen in the popup.
/// </summary>
public class ConsumableShopController : ShopController
{
    public TextAsset xmlConsumables;
    public StoreItem[] storeItems;
    public PopupAmount popupAmount;

    private bool activated;

    public override void Init(ShopEventDelegate callback)
    {
        base.Init(callback);

        if (!activated)
        {
            activated = true;
            XMLHandler handler = new XMLHandler(xmlConsumables);
            List<List<List<string>>> items = handler.GetAllTypeUpgradesFromXML("item");
            // Row 0 of each item holds id, name, description and gem cost, in the store's order.
            for (int i = 0; i < storeItems.Length; i++)
            {
                storeItems[i].Init(OnBuyStoreItem, items[i][0]);
            }
        }
    }

    public void OnBuyStoreItem(StoreItem item)
    {
        popupAmount.Init(OnPopupEvent, item);
    }

    /// <summary>
    /// A purchase the saved gems cannot pay for is refused and the popup stays open.
    /// </summary>
    public bool OnPopupEvent(StoreItem item, int eventCode, int amount = 0)
    {
        if (eventCode != 1)
            return true;

        int localGems = PlayerPrefs.GetInt(PrefsKeys.GemPoints);
        int price = item.GemCost * amount;
        if (localGems < price)
            return false;

        PlayerPrefs.SetInt(PrefsKeys.GemPoints, localGems - price);
        item.BuyItem(amount);
        RefreshCurrencies();
        return true;
    }
}
