/*
 * A skill tree shop for the hero's two skills. Awake loads each skill's rows from XML, and Init
 * sets up both rows of SkillNode on the first opening and recomputes points. The click handlers
 * select a node or a skill, spend a point on a node or refund a whole tree. Available points are
 * the character level minus 1. Spent points live in the SpentSkillPoints key, which both trees
 * share with MenuController's tooltip check.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillShopController : ShopController
{
    public TextAsset xmlSkills;

    [Header("Labels")]
    public UILabel lbl_spPoints;
    public GameObject infoNode;
    public GameObject infoSkill;
    public UISprite spr_NodeIcon;
    public UILabel lbl_NodeTitle;
    public UILabel lbl_NodeCurLevel;
    public UILabel lbl_NodeCurDesc;
    public UILabel lbl_NodeNextLevel;
    public UILabel lbl_NodeNextDesc;
    public UISprite spr_SkillIcon;
    public UILabel lbl_SkillTitle;
    public UILabel lbl_SkillDesc;

    [Header("Components")]
    public SkillNode[] nodes1;
    public SkillNode[] nodes2;
    public UISprite spr_Skill1;
    public UISprite spr_Skill2;
    public Transform markerSelectedNode;

    [Header("FXs")]
    public GameObject fxCurrency;
    public GameObject fxUpgrade;

    private int spentSkillPoints;
    private int skillPoints;
    private bool activated;
    
    private int selectedSkillNum;
    private SkillNode selectedNode;

    /// <summary>
    /// For each skill, row 0 holds the skill title at index 1 and the description at index 2. Each
    /// node row holds a title at index 0, a format string at index 2 and per-level values from
    /// index 3 on.
    /// </summary>
    private List<List<List<string>>> skillData;

    void Awake()
    {
        XMLHandler xmlHandler = new XMLHandler(xmlSkills);
        skillData = new List<List<List<string>>>();
        skillData.Add(xmlHandler.GetTypeUpgradesFromXML(CharController.heroSkill1Id.ToString(), "skill"));
        skillData.Add(xmlHandler.GetTypeUpgradesFromXML(CharController.heroSkill2Id.ToString(), "skill"));
    }

    public override void Init(ShopController.ShopEventDelegate callback)
    {
        base.Init(callback);

        // Nodes are set up only on the first opening; later openings keep their in-memory levels.
        // nodes2 is indexed with nodes1's count, so it must be at least as long.
        if(!activated)
        {
            activated = true;
            for(int i=0; i<nodes1.Length; i++)
            {
                int level = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill1Id, i + 1));
                nodes1[i].Init(OnUpgradeNodeEvent, skillData[0][i+1][1], 1, CharController.heroSkill1Id, level);
                int level2 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill2Id, i + 1));
                nodes2[i].Init(OnUpgradeNodeEvent, skillData[1][i+1][1], 2, CharController.heroSkill2Id, level2);
            }
        }
        int currentLevel= PlayerPrefs.GetInt(PrefsKeys.CharLevel(CharController.heroId));
        // For example, character level 5 gives 4 points in total.
        skillPoints = currentLevel - 1;
        RefreshSpPoints();
        selectedSkillNum = 1;
        // Each opening starts on the first node of skill 1.
        OnClickNode(nodes1[0]);
        // The tutorial runs once per shop id, after which the key is set.
        if(PlayerPrefs.GetInt(PrefsKeys.TutorialCompletedShop(shopId)) == 0)
        {
            tutorialGuide.StartTips();
            PlayerPrefs.SetInt(PrefsKeys.TutorialCompletedShop(shopId), 1);
        }
    } 

    #region RESPONSE TO CLICKS
    public void OnClickNode(SkillNode node)
    {
        selectedNode = node;
        markerSelectedNode.position = node.transform.position;
        RefreshNodeInfo();
        infoNode.SetActive(true);
        infoSkill.SetActive(false);
    }

    public void OnClickSkill1()
    {        
        OnClickSkill(1);
    }

    public void OnClickSkill2()
    {
        OnClickSkill(2);
    }

    private void OnClickSkill(int skillNum)
    {
        selectedSkillNum = skillNum;
        // The marker is parked at a fixed world position while a whole skill is shown.
        markerSelectedNode.position = new Vector3(0, 5f, 0);
        RefreshSkillInfo();
        infoNode.SetActive(false);
        infoSkill.SetActive(true);
    }

    public void OnClickUpgrade()
    {
        // spentSkillPoints is refreshed from PlayerPrefs by RefreshSpPoints, so the limit covers
        // points spent on both skills. A node at its top level or still locked takes no point.
        if(spentSkillPoints < skillPoints && selectedNode.CurrentLevel < selectedNode.maxLevel && selectedNode.CheckAvailability())
        {
            // The point is counted and saved before the node upgrades, and the views then read its
            // new level.
            Instantiate(fxCurrency, lbl_spPoints.transform.position, Quaternion.identity);
            Instantiate(fxUpgrade, selectedNode.transform.position, Quaternion.identity);
            spentSkillPoints++;
            PlayerPrefs.SetInt("SpentSkillPoints", spentSkillPoints);
            selectedNode.Upgrade();
            RefreshNodeInfo();
            RefreshSpPoints();
        }
    }

    public void OnClickReset1()
    {
        // Levels are summed before each Reset so that the refund counts the ranks held. Levels 2,
        // 1 and 0 return 3 points, turning 5 spent into 2.
        int ranksUsed = 0;
        for(int i=0; i<nodes1.Length; i++)
        {
            ranksUsed += nodes1[i].CurrentLevel;
            nodes1[i].Reset();
        }
        spentSkillPoints -= ranksUsed;
        PlayerPrefs.SetInt("SpentSkillPoints", spentSkillPoints);
        RefreshNodeInfo();
        RefreshSpPoints();
    }

    public void OnClickReset2()
    {
        // Same refund as OnClickReset1, applied to the second skill's nodes.
        int ranksUsed = 0;
        for(int i=0; i<nodes2.Length; i++)
        {
            ranksUsed += nodes2[i].CurrentLevel;
            nodes2[i].Reset();
        }
        spentSkillPoints -= ranksUsed;
        PlayerPrefs.SetInt("SpentSkillPoints", spentSkillPoints);
        RefreshNodeInfo();
        RefreshSpPoints();
    }
    #endregion

    #region ACTIONS RESPONSE
    private void RefreshNodeInfo()
    {
        spr_NodeIcon.spriteName = "Icon_Upgrade_" + selectedNode.UpgradeModifierId;
        lbl_NodeTitle.text = skillData[selectedNode.SkillNum-1][selectedNode.upgradeId][0];
        lbl_NodeCurLevel.text = selectedNode.CurrentLevel.ToString();
        if(selectedNode.CurrentLevel > 0)
        {
            // The current level picks the value. At level 2 the format string at index 2 is filled
            // with the value at index 4, and the next-level line uses index 5.
            lbl_NodeCurDesc.text = string.Format(skillData[selectedNode.SkillNum-1][selectedNode.upgradeId][2],skillData[selectedNode.SkillNum-1][selectedNode.upgradeId][2+selectedNode.CurrentLevel]);
        }
        else
        {
            lbl_NodeCurDesc.text = "Unranked";
        }
        if(selectedNode.CurrentLevel < selectedNode.maxLevel)
        {
            lbl_NodeNextLevel.text = (selectedNode.CurrentLevel+1).ToString();
            lbl_NodeNextDesc.text = string.Format(skillData[selectedNode.SkillNum-1][selectedNode.upgradeId][2],skillData[selectedNode.SkillNum-1][selectedNode.upgradeId][2+selectedNode.CurrentLevel+1]);
        }
        else
        {
            lbl_NodeNextLevel.text = "Max";
            lbl_NodeNextDesc.text = "None";
        }
    }

    private void RefreshSkillInfo()
    {
        spr_SkillIcon.spriteName = "Icon_Skill" + CharController.SkillIdByNum(selectedSkillNum);
        // Reads row 0 of the selected skill, chosen by the 1-based selectedSkillNum.
        lbl_SkillTitle.text = skillData[selectedSkillNum - 1][0][1];
        lbl_SkillDesc.text = skillData[selectedSkillNum - 1][0][2];
    }

    /// <summary>
    /// Code 1 selects the node. Code 2 refreshes the status of every node in both trees.
    /// </summary>
    public void OnUpgradeNodeEvent(SkillNode node, int eventCode)
    {
        switch(eventCode)
        {
            case 1:
                OnClickNode(node);
                break;
            case 2:
                for(int i=0; i<nodes1.Length; i++)
                {
                    nodes1[i].RefreshStatus();
                    nodes2[i].RefreshStatus();
                }
                break;
        }
    }

    private void RefreshSpPoints()
    {
        spentSkillPoints = PlayerPrefs.GetInt("SpentSkillPoints");
        // Spent points are read again first, so the label shows the remaining points: 4 in total
        // with 1 spent shows 3.
        lbl_spPoints.text = (skillPoints - spentSkillPoints).ToString();
    }
    #endregion
}
