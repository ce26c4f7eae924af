using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shop entry for one trap, built from its parsed rows; row 0 holds base stats and rows 1..5 hold
/// upgrades, so the list needs currentLevel+1 rows.
/// </summary>
public class TrapItem : MonoBehaviour
{
    public delegate void TrapEventDelegate(TrapItem item, int eventCode);

    public int id;
    public string nameTrap;
    public string descriptionTrap;
    public int damage;
    public int cost;
    public float cooldown;
    public int duration;
    public int gemCost;

    protected TrapEventDelegate onTrapEvent;

    private UIDragDropItem dragDrop;
    private UISprite spr_TrapIcon;
    private List<List<string>> trapInfo;

    public int currentLevel;
    public int trapStatus;

    public void Init(TrapEventDelegate callback, List<List<string>> _trapInfo)
    {
        trapInfo = _trapInfo;
        spr_TrapIcon = GetComponent<UISprite>();
        dragDrop = GetComponent<UIDragDropItem>();

        // The first callback wins; later Init calls keep the delegate already set.
        if (onTrapEvent == null) { onTrapEvent = callback; }

        // SetupInfo runs before currentLevel is loaded, so on this first pass no upgrades are
        // applied; the saved ones follow once the level is read.
        SetupInfo();
        // Missing keys read as 0, which means no upgrades bought.
        currentLevel = PlayerPrefs.GetInt(PrefsKeys.TrapLevel(id.ToString()));
        UpdateUpgrade(trapInfo, currentLevel);
    }

    void Update()
    {

    }

    public void SetupInfo()
    {
        // Row 0 columns: 0 id, 1 name, 2 description, 5 cost, 7 cooldown, 8 duration, 9 damage, 12
        // gem cost. A non-numeric cell throws FormatException.
        id = Convert.ToInt32(trapInfo[0][0]);
        nameTrap = trapInfo[0][1];
        descriptionTrap = trapInfo[0][2];
        cost = Convert.ToInt32(trapInfo[0][5]);
        // Cooldown is parsed as a double, as in the upgrade path.
        cooldown = (float)Convert.ToDouble(trapInfo[0][7], System.Globalization.CultureInfo.InvariantCulture);
        duration = Convert.ToInt32(trapInfo[0][8]);
        damage = Convert.ToInt32(trapInfo[0][9]);
        gemCost = Convert.ToInt32(trapInfo[0][12]);

        // Base stats are reset above first, so a repeat call does not stack upgrades.
        UpdateUpgrade(trapInfo, currentLevel);

        // Status 0 locked, 1 inactive (buyable with gems), 2 owned. Any other value leaves the
        // previous sprite and the "A" prefix.
        trapStatus = PlayerPrefs.GetInt(PrefsKeys.TrapStatus(id.ToString()));

        string prefixName = "A";
        switch (trapStatus)
        {
            case 0:
                spr_TrapIcon.spriteName = "Icon_Trap" + id.ToString() + "_Locked";
                dragDrop.enabled = false;
                collider.enabled = false;
                prefixName = "C";// This prefix secures that if it's Locked, it'll be displayed in the end of UIGrid
                break;
            case 1:
                spr_TrapIcon.spriteName = "Icon_Trap" + id.ToString() + "_Inactive";
                dragDrop.enabled = false;
                collider.enabled = true;
                prefixName = "B";// This prefix secures that if it's Inactive, it'll be displayed closer UIGrid order Alphabetical
                break;
            case 2:
                spr_TrapIcon.spriteName = "Icon_Trap" + id.ToString() + "_Up";
                dragDrop.enabled = true;
                collider.enabled = true;
                prefixName = "A";// This prefix secures that if it's Unlocked, it'll be displayed in the beginning of UIGrid
                break;
        }

        // UIGrid sorts alphabetically by name, so the prefix orders owned, then inactive, then
        // locked.
        name = prefixName + " - TrapItem";
    }

    /// <summary>
    /// Each upgrade row replaces the stat with an absolute value from column 4 instead of adding to
    /// it, so the last row of each kind wins.
    /// </summary>
    public void UpdateUpgrade(List<List<string>> upgradesList, int upgradeLevel)
    {
        if(upgradeLevel == 0)
        {
            // if this is the first upgrade, we dont have to update it
            return;
        }
        
        // if not, it needs to read all upgrades since the very beginning for each modifier
        for(int i = 1; i < upgradeLevel + 1; i++)
        {
            // Column 2 names the modifier; an unknown name is skipped.
            switch (upgradesList[i][2])
            {
                case "costModifier":

                    cost = Convert.ToInt32(upgradesList[i][4]);
                    break;

                case "damageModifier":

                    damage = Convert.ToInt32(upgradesList[i][4]);
                    break;

                case "durationModifier":

                    duration = Convert.ToInt32(upgradesList[i][4]);
                    break;

                case "cooldownModifier":

                    cooldown = (float)Convert.ToDouble(upgradesList[i][4], System.Globalization.CultureInfo.InvariantCulture);
                    break;
            }
        }
    }
    
    void OnPress(bool isPressed)
    {
        // Press always reports selection; on release only owned traps (status 2) may be dropped.
        if (isPressed)  { if (onTrapEvent != null)    { onTrapEvent(this, 1); } }
        else            { if (trapStatus != 2) { return; }
            if (UICamera.lastHit.collider == null) { return; }
            DropContainer dropContainer = UICamera.lastHit.collider.GetComponent<DropContainer>();
            if (dropContainer != null)
            {
                dropContainer.InsertTrap(this);
            }
            else
            {
                // The hit collider may belong to a child of the slot, so the parent is checked
                // too.
                dropContainer = UICamera.lastHit.collider.transform.parent.GetComponent<DropContainer>();

                if (dropContainer != null)
                { 
                    dropContainer.InsertTrap(this);
                }
            }

        }
    }

    /// <summary>
    /// Zero or negative damage shows as "-".
    /// </summary>
    public string TxtDamage { get { return (damage > 0) ? damage.ToString() : "-"; } }
    public string TxtCost { get { return cost.ToString(); } }
    public string TxtCooldown { get { return cooldown.ToString(); } }
    public string TxtDuration { get { return duration.ToString(); } }

    public string TxtUpgradeName(int upgradeId)
    {
        return trapInfo[upgradeId][1];
    }

    public string TxtUpgradeDescription(int upgradeId)
    {
        return trapInfo[upgradeId][3];
    }
        
    public string TxtGemCost { get { return gemCost.ToString(); } }
}
