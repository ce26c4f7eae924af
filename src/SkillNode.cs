/*
 * Implements a skill-tree node that saves its level to PlayerPrefs, shows it as a fill bar, and
 * stays locked until every node in requiredNodes reaches level 3. When an upgrade lands on level
 * 3, Update fills the path bar and then reports event code 2 through the callback; clicks report
 * code 1. Init must run before clicks and level changes, since it sets the callback and the ids
 * that build the level key.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillNode : MonoBehaviour
{
    public delegate void SkillNodeClickedDelegate(SkillNode skillNode, int eventCode);

    public int upgradeId;
    public int maxLevel = 5;
    private int requiredToUpgrade = 3;
    public UISprite spr_nodeIcon;
    public UISprite fill_LevelBar;
    public UISprite fill_PathBar;
    public GameObject spr_Locked;
    public List<SkillNode> requiredNodes;

    private int skillId;
    private int skillNum;
    private string upgradeModifierId;
    private int currentLevel;
    private bool animateUnlock;
    protected SkillNodeClickedDelegate onSkillNodeEvent;
    
    public void Init(SkillNodeClickedDelegate callback, string _upgradeModId, int _skillNum, int _skillId, int startLevel)
    {
        if (onSkillNodeEvent == null) { onSkillNodeEvent = callback; }

        upgradeModifierId = _upgradeModId;
        skillNum = _skillNum;
        skillId = _skillId;
        // Going through the property also redraws the level bar and writes startLevel straight
        // back to PlayerPrefs.
        CurrentLevel = startLevel;

        RefreshStatus();

        // A node restored at or past level 3 shows a full path bar at once, with no animation and
        // no unlock event.
        if (CurrentLevel >= requiredToUpgrade && fill_PathBar) { fill_PathBar.fillAmount = 1; }
    }
    
    // Update is called once per frame
    public void Update()
    {
        if (animateUnlock)
        {
            // The bar fills at one unit per second of frame time, so from empty UnlockNext runs
            // about a second later.
            fill_PathBar.fillAmount += Time.deltaTime;
            if (fill_PathBar.fillAmount >= 1)
            {
                animateUnlock = false;
                UnlockNext();
            }
        }
    }

    public int CurrentLevel
    {
        get { return currentLevel; }
        set
        {
            currentLevel = value;
            RefreshBars();
            PlayerPrefs.SetInt(PrefsKeys.SkillLevel(skillId, upgradeId), currentLevel);
        }
    }

    public void RefreshStatus()
    {
        if (CheckAvailability())
        {
            spr_nodeIcon.spriteName = "Icon_Upgrade_" + upgradeModifierId;
            spr_Locked.gameObject.SetActive(false);
        }
        else
        {
            spr_nodeIcon.spriteName = "Icon_Upgrade_" + upgradeModifierId + "_Inactive";
            spr_Locked.gameObject.SetActive(true);
        }
    }

    public void Upgrade()
    {
        if (currentLevel < maxLevel)
        {
            CurrentLevel++;
            // Only the step that lands exactly on 3 starts the animation, so later levels do not
            // raise the unlock event again.
            if (currentLevel == requiredToUpgrade && fill_PathBar) { animateUnlock = true; }
        }
    }

    public void Reset()
    {
        CurrentLevel = 0;
        if (fill_PathBar) { fill_PathBar.fillAmount = 0; }
        RefreshStatus();
    }

    public bool CheckAvailability()
    {
        bool available = true;

        // An empty requiredNodes list leaves the node available.
        foreach (SkillNode skillNode in requiredNodes)
        {
            if (skillNode.CurrentLevel < requiredToUpgrade)
            {
                available = false;
            }
        }

        return available;
    }

    public void OnClick()
    {
        onSkillNodeEvent(this, 1);
    }

    private void RefreshBars()
    {
        // Example: level 2 with maxLevel 5 fills 2 × 0.2 = 0.4 of the bar.
        fill_LevelBar.fillAmount = currentLevel * (1f / maxLevel);
    }

    private void UnlockNext()
    {
        onSkillNodeEvent(this, 2);
    }

    public string UpgradeModifierId
    {
        get { return upgradeModifierId; }
    }

    public int SkillNum
    {
        get { return skillNum; }
    }
}
