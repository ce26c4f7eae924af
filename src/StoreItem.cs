/*
 * One row in an item shop. Init fills its fields and labels from a string list and from the owned
 * count in PlayerPrefs. A click hands the item to the shop's callback, and BuyItem adds to the
 * owned count and saves it.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreItem : MonoBehaviour
{
    public delegate void BuyStoreItemDelegate(StoreItem item);
    protected BuyStoreItemDelegate OnBuyItem;

    public UISprite spr_ItemIcon;
    public UILabel lbl_ItemPrice;
    public UILabel lbl_ItemName;
    public UILabel lbl_ItemDescription;
    public UILabel lbl_OwnedAmount;

    #region INNER STORE ITEM INFO
    private int itemId;
    private string itemName;
    private string itemDescription;
    private int gemCost;
    private int ownedAmount;
    #endregion

    private List<string> consumableInfo;

    /// <summary>
    /// The list layout is: index 0 id, 1 name, 2 description, 3 gem cost. The id and the cost must
    /// parse as integers.
    /// </summary>
    public void Init(BuyStoreItemDelegate callback, List<string> _consumableInfo)
    {
        OnBuyItem = callback;
        consumableInfo = _consumableInfo;
        itemId = System.Convert.ToInt32(consumableInfo[0]);
        itemName = consumableInfo[1];
        itemDescription = consumableInfo[2];
        gemCost = System.Convert.ToInt32(consumableInfo[3]);
        ownedAmount = PlayerPrefs.GetInt(PrefsKeys.ItemAmount(ItemId.ToString()));
        spr_ItemIcon.spriteName = "StoreItem_" + itemId;
        lbl_ItemPrice.text = gemCost.ToString();
        lbl_ItemName.text = itemName;
        lbl_ItemDescription.text = itemDescription;
        lbl_OwnedAmount.text = ownedAmount.ToString();
    }

    public int ItemId
    {
        get{return itemId;}
    }
    public int GemCost
    {
        get{return gemCost;}
    }
    public string ItemName
    {
        get{return itemName;}
    }

    public void OnClickBuyItem()
    {
        // Does nothing until Init has set a callback.
        if(OnBuyItem!=null)
        {
            OnBuyItem(this);
        }
    }

    public void BuyItem(int amount)
    {
        // For example, owning 2 and buying 3 saves 5 under the item's amount key.
        ownedAmount += amount;
        lbl_OwnedAmount.text = ownedAmount.ToString();
        PlayerPrefs.SetInt(PrefsKeys.ItemAmount(ItemId.ToString()), ownedAmount);
    }
}
