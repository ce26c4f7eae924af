/*
 * Runs the trap shop: it builds one TrapItem per trap definition read from the XML and restores
 * the traps saved in the drop slots. The player buys traps with gems and upgrades or resets them
 * with stars. Available stars are ProgressionController.totalStars minus a spent total kept in
 * PlayerPrefs. Each purchase or reset rewrites that total and the trap's level or status key, then
 * reruns selectedTrap.SetupInfo so the item rereads its stats before the labels, upgrade marker
 * and bar are refreshed.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrapShopController : ShopController
{
    [HideInInspector]
    public TrapItem selectedTrap;

    public delegate bool OnTrapClickedDelegate(UpgradeTrapItem item);

    public TextAsset xml;
    public GameObject trapItemPrefab;
    public UIGrid trapGrid;
    public Transform markerSelectedTrap;
    public Transform markerSelectedUpgrade;
    public GameObject fxBuyTrap;
    public GameObject fxCurrency;
    public List<DropContainer> dropContainers;
    public int[] trapsChosen;

    public UISprite spr_trapPreview;
    public UILabel lbl_priceTrap;
    public UILabel txt_stars;
    public UILabel txt_trapDescription;
    public UILabel txt_trapName;
    public UILabel txt_damage;
    public UILabel txt_cost;
    public UILabel txt_cooldown;
    public UILabel txt_duration;
    public UILabel txt_upgradeDescription;
    public UILabel txt_upgradeName;
    public GameObject btn_Upgrade;
    public GameObject btn_Reset;
    public AnimatedFillAmount barContent;
    public UpgradeNode[] upgradeNodes;

    public int[] upgradePrices;

    private GameObject btn_buyTrap;
    private int spentStars;
    private bool activated;
    private List<TrapItem> traps;
    private List<List<List<string>>> trapsInfo;

    protected OnTrapClickedDelegate onTrapClicked;

    void Awake()
    {
        XMLHandler handler = new XMLHandler(xml);
        // Each trap's entry has its base attributes in row 0 and its upgrades in rows 1 onward,
        // the layout that TrapItem.SetupInfo and UpdateUpgrade index into.
        trapsInfo = handler.GetAllTypeUpgradesFromXML("trap");
        traps = new List<TrapItem>();

        trapsChosen = new int[dropContainers.Count];        
    }

    public override void Init(ShopEventDelegate callback)
    {
        base.Init(callback);

        // Grid items, slot contents and node callbacks are created on the first Init only; later
        // calls just refresh the stars and reselect the first trap.
        if (!activated)
        {
            activated = true;
            SetupTraps();

            SetupSelectedTraps();

            foreach (UpgradeNode node in upgradeNodes)
            {
                node.Init(OnUpgradeNodeEvent);
            }

            btn_buyTrap = lbl_priceTrap.transform.parent.gameObject;
        }

        RefreshStars();

        // Set TrapIcon1 as current selected, selected when initializing
        selectedTrap = traps[0];
        // This needs at least one trap definition, and the tutorial branch needs at least seven,
        // since it selects index 6.
        OnTrapClicked(selectedTrap);
        
        // The flag is kept per shopId and is set right after the tips start, so they appear on the
        // first opening only.
        if (PlayerPrefs.GetInt(PrefsKeys.TutorialCompletedShop(shopId)) == 0)
        {
            selectedTrap = traps[6];
            OnTrapClicked(selectedTrap);
            tutorialGuide.StartTips();
            PlayerPrefs.SetInt(PrefsKeys.TutorialCompletedShop(shopId), 1);
        }
    }

    private void SetupTraps()
    {
        for (int i = 0; i < trapsInfo.Count; i++)
        {
            GameObject obj = Instantiate(trapItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            obj.transform.parent = trapGrid.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;

            TrapItem item = obj.GetComponent<TrapItem>();
            item.Init(OnTrapItemEvent, trapsInfo[i]);
            traps.Add(item);
        }

        // Alphabetic sorting goes by object name, which TrapItem prefixes with A, B or C by
        // status, so bought traps come first and locked ones last.
        trapGrid.sorting = UIGrid.Sorting.Alphabetic;
        trapGrid.Reposition();
    }

    private void SetupSelectedTraps()
    {
        for (int i = 0; i < dropContainers.Count; i++)
        {
            dropContainers[i].trapShop = this;
            // A missing key reads as 0, which fills the slot only if some trap has id 0.
            int slotState = PlayerPrefs.GetInt(PrefsKeys.SelectedTrapSlot(i.ToString()));
            foreach (TrapItem item in traps)
            {
                if(item.id == slotState)
                {
                    dropContainers[i].InsertTrap(item);
                }
            }
        }
    }
    
    public void OnClickGemShop()
    {
        OnShopEvent(shopId, 3);
    }

    public void OnClickBuyUpgrade()
    {
        // Upgrades stop at level 5, and upgradePrices is indexed by the current level, so it needs
        // at least five entries.
        if (selectedTrap.currentLevel >= 5)
        {
            return;
        }

        // Example: with 12 total stars, 5 spent and a price of 8, only 7 are available, so the
        // purchase is refused.
        if (ProgressionController.totalStars - spentStars < upgradePrices[selectedTrap.currentLevel])
        {
            return;
        }
        
        spentStars += upgradePrices[selectedTrap.currentLevel];
        PlayerPrefs.SetInt(PrefsKeys.SpentStarPoints, spentStars);
        RefreshCurrencies();
        txt_stars.text = (ProgressionController.totalStars - spentStars).ToString();
        
        Instantiate(fxCurrency, txt_stars.transform.position, Quaternion.identity);

        // Raising the field before SetupInfo is what makes it reapply upgrade rows 1 through the
        // new level over the base stats.
        selectedTrap.currentLevel += 1;
        PlayerPrefs.SetInt(PrefsKeys.TrapLevel(selectedTrap.id.ToString()), selectedTrap.currentLevel);
        
        selectedTrap.SetupInfo();

        // This points the marker at the next upgrade to buy; once all are bought, RefreshUpgrades
        // clamps it to the last node.
        RefreshUpgrades(selectedTrap.currentLevel + 1);
        RefreshBarUpgrade(selectedTrap.currentLevel, true);
        RefreshTrapInfo();
    }

    public void OnClickReset()
    {
        int localSpentStars = 0;

        // The refund is the sum of the prices of every bought level; at level 3 it is
        // upgradePrices[0] + [1] + [2].
        for (int i = 0; i < selectedTrap.currentLevel; i++)
        {
            localSpentStars += upgradePrices[i];
        }

        spentStars -= localSpentStars;
        PlayerPrefs.SetInt(PrefsKeys.SpentStarPoints, spentStars);
        selectedTrap.currentLevel = 0;
        PlayerPrefs.SetInt(PrefsKeys.TrapLevel(selectedTrap.id.ToString()), 0);

        RefreshStars();
        selectedTrap.SetupInfo();

        RefreshTrapInfo();
        RefreshUpgrades(selectedTrap.currentLevel);
        RefreshBarUpgrade(selectedTrap.currentLevel);
    }

    public void OnClickUpgradeNode(UpgradeNode node)
    {
        RefreshUpgrades(node.id);
    }

    public void OnClickBuyTrap()
    {
        int localGems = PlayerPrefs.GetInt(PrefsKeys.GemPoints);
        // Gems are read fresh from PlayerPrefs; if there are too few, nothing changes.
        if (localGems >= selectedTrap.gemCost)
        {
            localGems -= selectedTrap.gemCost;
            PlayerPrefs.SetInt(PrefsKeys.GemPoints, localGems);
            RefreshCurrencies();
            Instantiate(fxCurrency, lbl_gems.transform.position, Quaternion.identity);
            Instantiate(fxBuyTrap, selectedTrap.transform.position, Quaternion.identity);
            // Status 2 is the bought state: SetupInfo then enables dragging and the unlocked icon,
            // and OnTrapClicked hides the buy button.
            PlayerPrefs.SetInt(PrefsKeys.TrapStatus(selectedTrap.id.ToString()), 2);

            selectedTrap.SetupInfo();

            OnTrapClicked(selectedTrap);
        }
    }

    public void OnTrapItemEvent(TrapItem trap, int eventCode)
    {
        switch (eventCode)
        {
            case 1: OnTrapClicked(trap); break;
        }
    }

    public void OnUpgradeNodeEvent(UpgradeNode node, int eventCode)
    {
        switch (eventCode)
        {
            case 1: OnClickUpgradeNode(node); break;
        }
    }

    public void OnTrapClicked(TrapItem item)
    {
        selectedTrap = item;
        markerSelectedTrap.position = selectedTrap.transform.position;
        RefreshTrapInfo();
        // The shown upgrade is the one after the current level; for example, a level 2 trap shows
        // upgrade 3.
        RefreshUpgrades(selectedTrap.currentLevel + 1);
        RefreshBarUpgrade(selectedTrap.currentLevel);
    }

    public void OnClickQuit()
    {
        base.OnClickQuit();
    }

    private void RefreshStars()
    {
        spentStars = PlayerPrefs.GetInt(PrefsKeys.SpentStarPoints);
        txt_stars.text = (ProgressionController.totalStars - spentStars).ToString();
    }

	private void RefreshTrapInfo()
	{
		spr_trapPreview.spriteName = PrefsKeys.Spr_TrapPreview(selectedTrap.id.ToString());
        txt_trapName.text = selectedTrap.nameTrap;
        txt_trapDescription.text = selectedTrap.descriptionTrap;
        txt_damage.text = selectedTrap.TxtDamage;
        txt_cost.text = selectedTrap.TxtCost;
        txt_cooldown.text = selectedTrap.TxtCooldown + "s";
        txt_duration.text = selectedTrap.TxtDuration;

        // Status 1 offers the gem purchase and blocks upgrade and reset, status 2 does the
        // reverse, and any other status changes neither.
        if (selectedTrap.trapStatus == 1)
        {
            btn_buyTrap.SetActive(true);
            lbl_priceTrap.text = selectedTrap.TxtGemCost;
            btn_Upgrade.collider.enabled = false;
            btn_Reset.collider.enabled = false;
        }
        else if (selectedTrap.trapStatus == 2)
        {
            btn_buyTrap.SetActive(false);
            btn_Upgrade.collider.enabled = true;
            btn_Reset.collider.enabled = true;
        }
	}

	private void RefreshUpgrades(int upgradeId)
    {
        // upgradeId is 1-based: the node index is upgradeId − 1, while the text comes from row
        // upgradeId, since row 0 holds the base stats. With 5 nodes, 0 becomes 1 and 6 becomes 5.
        if (upgradeId == 0) { upgradeId = 1; }

        if (upgradeId > upgradeNodes.Length)
        {
            upgradeId = upgradeNodes.Length;
        }

        markerSelectedUpgrade.position = upgradeNodes[upgradeId - 1].transform.position;
        txt_upgradeName.text = selectedTrap.TxtUpgradeName(upgradeId);
        txt_upgradeDescription.text = selectedTrap.TxtUpgradeDescription(upgradeId);
    }

    public void RefreshBarUpgrade(int upgradeId, bool doAnimate = false)
    {
        barContent.SetFill(upgradeId, doAnimate);
    }
}
