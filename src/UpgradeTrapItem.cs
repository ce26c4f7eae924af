/*
 * Implements a trap icon that builds string copies of a trap's base stats plus its saved upgrades.
 * On press it clones itself in place and moves the pressed object under DragDropRoot.root to be
 * dragged. Release destroys the dragged object. InsertOnSlot clones the icon and moves the
 * original into a DropContainer, where any later press removes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpgradeTrapItem : UpgradeItem
{
    public delegate void UpgradeTrapClickDelegate(UpgradeTrapItem upgradeTrapItem);

    public UISprite spr_icon;
    public string trapDescription;
    public string trapName;
    public string upgradeDescription;
    public string upgradeName;
    public string damage;
    public string cost;
    public string cooldown;
    public string duration;
    public string gemCost;
    
    protected UpgradeTrapClickDelegate onClickTrapUpgrade;
    private TrapShopController controller;
    private bool onSlot;

    public bool itemCopy;
    Transform mParent;
    Transform mTrans;
    Collider mCol;
    GameObject prefab;
    bool mIsDragging = false;

    #region MonoBehaviour Methods

    void Awake()
    {
        mTrans = transform;
        mCol = collider;
        prefab = gameObject;
        controller = GameObject.Find("Panel_2-Traps").GetComponent<TrapShopController>();

        spr_icon = GetComponent<UISprite>();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    #endregion

    #region Public Methods

    public void InitClick(UpgradeTrapClickDelegate callback)
    {
        if (onClickTrapUpgrade == null) {
            onClickTrapUpgrade = callback;
        }
    }

    public void SetupStatus(List<List<string>> traps)
    {        
        id = Convert.ToInt32(traps[0][0]);
        skillNum = traps[0][0];

        keyIdentifier = "Level_Trap" + skillNum;

        // A missing key reads as 0, so only the base stats apply, and row 0's own columns fill the
        // upgrade name and description.
        int currentLevel = PlayerPrefs.GetInt(keyIdentifier);  // Verify if is this trap level inside any player prefs.

        trapDescription = traps[0][2];
        upgradeDescription = traps[currentLevel][2];
        upgradeName = traps[currentLevel][1];
        upLevel = currentLevel;
        var attributesList = traps[0];

        trapName = attributesList[1];
        trapDescription = attributesList[2];
        cost = attributesList[5];
        cooldown = attributesList[7];
        duration = attributesList[8];
        damage = attributesList[9];
        gemCost = "20";
        RefreshIcon();
        // This must come after the base values are set, because updateUpgrade adds each upgrade's
        // value to them.
        updateUpgrade(currentLevel, traps);
    }

    public void RefreshIcon()
    {
        // Status 0, or a missing key, picks the inactive icon; any other value picks the upgraded
        // one.
        int status = PlayerPrefs.GetInt(PrefsKeys.TrapLevel(id.ToString() + "?"));
        spr_icon.spriteName = status == 0 ? PrefsKeys.TrapIconBlack(id.ToString()) : PrefsKeys.TrapIconColor(id.ToString());
    }

    public List<string> DescriptionUpgrade(int upgradeLevel, List<List<string>> attributesList)
    {
        List<string> attributes = new List<string>();
        attributes.Add(attributesList[upgradeLevel][1]); attributes.Add(attributesList[upgradeLevel][2]);
        return attributes;
    }

    public void updateUpgrade(int upgradeLevel, List<List<string>> attributesList)
    {
        // Upgrades add up: a base damage of "10" with rows 1 and 2 both "damage modifier" 5 gives
        // "20" at level 2.
        for(int i = 1; i <= upgradeLevel; i++)
        {
            // Convert.ToInt32 on a double rounds to nearest with ties to even, so "2.5" gives 2
            // and "3.5" gives 4.
            int value = Convert.ToInt32(Convert.ToDouble(attributesList[i][3], System.Globalization.CultureInfo.InvariantCulture));
            switch (attributesList[i][1])
            {
                case "cost modifier":
                    cost = (Convert.ToInt32(cost) + value).ToString();
                    break;
                case "damage modifier":
                    damage = (Convert.ToInt32(damage) + value).ToString();
                    break;
                case "cooldown modifier":
                    // Cooldown is reparsed as a double so fractional deltas survive; the int value
                    // above is rounded.
                    float cooldownF = (float)Convert.ToDouble(attributesList[i][3], System.Globalization.CultureInfo.InvariantCulture);
                    // Writing with the invariant culture lets the next invariant parse read the
                    // value back.
                    cooldown = (Convert.ToDouble(cooldown, System.Globalization.CultureInfo.InvariantCulture) + cooldownF).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "duration modifier":
                    duration = (Convert.ToInt32(duration) + value).ToString();
                    break;
            }
        }
    }

    #endregion

    #region Private Methods

    private void OnTrapClick(UpgradeTrapItem item)
    {
        if(onClickTrapUpgrade == null) { return; }
        onClickTrapUpgrade(item);
    }

    void OnPress(bool isPressed)
    {
        // An icon sitting in a slot is destroyed by any press or release.
        if (onSlot)
        {
            Destroy(this.gameObject);
            return;
        }
        
        if (!isPressed) { Drop(); }
        else
        {
            // The clone is taken before itemCopy is set on the pressed object, so the clone left
            // in place starts unflagged and can itself be dragged out later.
            if( !itemCopy)
            {
                InstantiateOnClick();
            }
            mParent = mTrans.parent;
            mTrans.parent = DragDropRoot.root;
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
        
        // The collider is off while the icon is held, so the release raycast reaches what lies
        // beneath it.
        if (mCol != null) mCol.enabled = !isPressed;
    }

    private void InstantiateOnClick()
    {
        GameObject clone = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
        clone.transform.parent = transform.parent;
        clone.transform.localScale = transform.localScale;
        clone.name = "TrapIcon ( Sprite )(Clone)";
        itemCopy = true;
        // The callback receives the clone left in place, not the object being dragged.
        OnTrapClick(clone.GetComponent<UpgradeTrapItem>());
    }
    
    private void Drop()
    {
        // The dragged object is destroyed whether or not it lands on a DropContainer; slot
        // placement goes through InsertOnSlot.
        DropContainer pCont = null;
        Collider col = UICamera.lastHit.collider;

        if (col != null)
        {
            pCont = col.gameObject.GetComponent<DropContainer>();
        }
        if (pCont != null)
        {
            Destroy(this.gameObject);  
        }
        else {
            Destroy(this.gameObject);
        }
    }

    private void PutOnContainer(DropContainer container)
    {
        mTrans.parent = container.transform;        
        // The container must have a first child that carries a BoxCollider.
        container.transform.GetChild(0).GetComponent<BoxCollider>().center = new Vector3(0, 0, -20);
        Vector3 vec = mTrans.localPosition;
        vec.z = 0;
        vec.x = 0;
        vec.y = 0;
        mTrans.localPosition = vec;
        // onSlot makes the next press destroy the icon, which empties the slot.
        onSlot = true;        
    }

    public void InsertOnSlot(DropContainer container)
    {
        // The clone stays under the original parent, so the source icon remains while this object
        // moves into the slot.
        InstantiateOnClick();
        PutOnContainer(container);
    }

    #endregion
}
