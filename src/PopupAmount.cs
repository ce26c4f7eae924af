/*
 * A quantity popup for buying an item. It opens for either a StoreItem or an item given as a
 * string list, lets the player raise or lower the count, and shows the total gem cost. It reports
 * Buy or Cancel to the callback that matches how it was opened, and a null storeItem selects the
 * list-based callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupAmount : MonoBehaviour
{
    /// <summary>
    /// Buy sends event code 1 with the chosen amount and closes the popup only when the callback
    /// returns true. Cancel sends code 2.
    /// </summary>
    public delegate bool PopupAmountDelegate1(StoreItem item, int eventCode, int amount=0);
    public delegate bool PopupAmountDelegate2(int itemId, int eventCode, int amount=0);

    public UILabel lbl_gems;
    public UISprite spr_ItemIcon;
    public UILabel lbl_ItemTitle;
    public UILabel lbl_Amount;
    public UILabel lbl_GemCost;

    protected PopupAmountDelegate1 onPopupEvent; 
    protected PopupAmountDelegate2 onPopupEvent2; 

    private int itemId;
    private int amount;
    private int gemCost;
    private int gemCostPerUnit;
    private StoreItem storeItem;

    public void Init(PopupAmountDelegate1 callback, StoreItem item)
    {
        // Only the first callback is kept; later Init calls reuse it.
        if(onPopupEvent==null)
        {
            onPopupEvent = callback;
        }
        storeItem = item;
        itemId = item.ItemId;
        gameObject.SetActive(true);
        gemCostPerUnit = item.GemCost;
        lbl_ItemTitle.text = item.ItemName;
        spr_ItemIcon.spriteName = item.spr_ItemIcon.spriteName;
        amount = 1;
        RefreshInfo();
        // The gem balance panel is hidden for store items and shown for list items.
        lbl_gems.transform.parent.gameObject.SetActive(false);
    }

    public void Init(PopupAmountDelegate2 callback, List<string> itemInfo)
    {
        if(onPopupEvent2==null)
        {
            onPopupEvent2 = callback;
        }
        // No store item now: Buy and Cancel report this item to the list callback.
        storeItem = null;
        // The list layout read here is: index 0 id, 1 title, 3 gem cost per unit.
        itemId = System.Convert.ToInt32(itemInfo[0]);
        gameObject.SetActive(true);
        gemCostPerUnit = System.Convert.ToInt32(itemInfo[3]);
        lbl_ItemTitle.text = itemInfo[1];
        spr_ItemIcon.spriteName = "StoreItem_" + itemInfo[0];
        amount = 1;
        RefreshInfo();
        lbl_gems.transform.parent.gameObject.SetActive(true);
        RefreshCurrencies();
    }

    #region RESPONSE TO CLICKS
    public void OnClickPlus()
    {
        amount++;
        RefreshInfo();
    }

    public void OnClickLess()
    {
        // The count stops at 0; OnClickPlus has no upper limit.
        if(amount>0)
        {
            amount--;

        }
        RefreshInfo();
    }

    public void OnClickBuy()
    {
        if(storeItem!=null)
        {
            if(onPopupEvent(storeItem, 1, amount))
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            if(onPopupEvent2(itemId, 1, amount))
            {
                gameObject.SetActive(false);
            }        
        }
    }

    public void OnClickCancel()
    {
        // The popup closes before the callback runs, and the amount falls back to the delegate
        // default of 0.
        gameObject.SetActive(false);
        if(storeItem!=null)
        {
            onPopupEvent(storeItem, 2);
        }
        else
        {
            onPopupEvent2(itemId, 2);
        }
    }

    public void RefreshCurrencies()
    {
        lbl_gems.text = PlayerPrefs.GetInt("GemPoints").ToString();
    }

    private void RefreshInfo()
    {
        lbl_Amount.text = amount.ToString();
        // For example, 3 units at 25 gems each show 75.
        lbl_GemCost.text = (amount*gemCostPerUnit).ToString();
    }
    #endregion
}
