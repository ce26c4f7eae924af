/*
 * Serves as a base for purchasable upgrade entries. Awake builds a PlayerPrefs key from the digits
 * of id and then passes the item to the SendInfo hook, which subclasses override. Purchases go
 * through a callback that only the first Init sets, and the item refreshes only when that callback
 * returns true.
 */
using System;
using UnityEngine;

public class UpgradeItem : MonoBehaviour
{
    // Common properties
    public delegate bool BuyUpgradeItemDelegate(UpgradeItem item);
    public enum Type { Trap, Skill }

    public string skillNum = string.Empty;
    public string upgradeNum = string.Empty;
    public int id;
    public int upCost = 1;
    public Type type;
    public int requiredPoints;
    public int upLevel;
    public bool upUnique;
    public string upDescription;
    public string keyIdentifier = string.Empty;

    private int playerCurLevel;
    private Color storedBtnColor;
    private Color storedBgColor;

    protected BuyUpgradeItemDelegate OnBuyItem;
    
    public virtual void SendInfo(UpgradeItem item)
    { }

    public virtual void OnAwake()
    { }

    public void Awake()
    {
        OnAwake();
        skillNum = id.ToString().Substring(0, 1);

        if (type.Equals(Type.Trap))
        {
            keyIdentifier = "Level_Trap" + skillNum;
        }
        else
        {
            // Skill ids need at least two digits; for example, id 23 gives "Level_Sk2Up3", the
            // same key as PrefsKeys.SkillLevel(2, 3).
            upgradeNum = id.ToString().Substring(1, 1);
            keyIdentifier = "Level_Sk" + skillNum + "Up" + upgradeNum;
        }
        
        SendInfo(this);
    }

    public void Init(BuyUpgradeItemDelegate callback)
    {
        if (OnBuyItem == null) { OnBuyItem = callback; }

        RefreshUpgradeLevel();
    }

    public virtual void RefreshUpgradeLevel(string keyId = "")
    {
        // A non-empty key switches to a trap key even on skill items; an empty one keeps the
        // current key.
        if (keyId != string.Empty)
        {
            keyIdentifier = "Level_Trap" + keyId;
        }
        
        SendInfo(this);
    }
    
    public void OnClickBuyUpgrade()
    {
        Debug.Log("Buy");
        if (OnBuyItem != null && OnBuyItem(this))
        {
            RefreshUpgradeLevel();
        }
    }
}
