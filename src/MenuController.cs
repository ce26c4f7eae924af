/*
 * Runs the main menu: it shows level, stars, gems and XP from PlayerPrefs, opens one shop window
 * at a time, and shows or fades the tooltip objects. Each shop window is started with OnShopEvent
 * as its callback and reports back through it, so currency labels refresh and tooltips clear as
 * shops close. currentShop holds the open shop and blocks opening another or starting a level.
 * isGemShopActive marks the gem shop, which can open on top of another shop. The music and audio
 * toggles flip flags in GeneralConfig.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Order matches tooltipsMain: TrapUnlocked uses index 0, and so on through LowGems at index 4.
    /// </summary>
    public enum EventTriggerType
    {
        TrapUnlocked,
        SpUnlocked,
        OutOfPotions,
        Journal,
        LowGems
    }

    [Header("Labels")]
    public UILabel lbl_Level;
    public UILabel lbl_Stars;
    public UILabel lbl_Gems;
    public UISprite fill_xpBar;
    public UISpriteToggle toggleMusic;
    public UISpriteToggle toggleAudio;
    [Header("Shops")]
    public GemShopController windowShopGem;
    public ConsumableShopController windowShopConsumable;
    public TrapShopController windowShopTrap;
    public SkillShopController windowShopSkill;
    public JournalShopController windowJournal;
    [Header("Tooltips")]
    public GameObject[] tooltipsMain;
    public GameObject loadingScreen;
    public GameObject fxGem;
    public bool isGemShopActive;
    /// <summary>
    /// A gem count at or below this value shows the low-gem tooltip in CheckGemsTooltip.
    /// </summary>
    public int lowGemThreshold;

    /// <summary>
    /// Set by the four shop click handlers and cleared when any shop reports event code 2.
    /// </summary>
    private ShopController currentShop;
    private int totalStarsLevels;
    private bool isTooltipTrapUnlocked;
    private bool isTooltipJournal;
    private bool isGemTooltip;
    public AudioControllerMenu audioController;

    private ProgressionController progController;

	void Awake ()
    {
        // Fetched in Awake so that Start can read pins_Levels from it.
        progController = GetComponent<ProgressionController>();
	}

    void Start ()
    {
        toggleMusic.Init(OnToggleEvent, GeneralConfig.allowMusic);
        toggleAudio.Init(OnToggleEvent, GeneralConfig.allowAudio);
        // Three stars per level pin: 10 pins give a maximum of 30, shown next to the earned total.
        totalStarsLevels = progController.pins_Levels.Length*3;

        if(GeneralConfig.unlockedTrap == true)
        {
            GeneralConfig.unlockedTrap = false;
            ShowTooltipEvent(EventTriggerType.TrapUnlocked);
            isTooltipTrapUnlocked = true;
        }

        // A value of 0, which is also the default when the key is unset, means the journal tooltip
        // has not been shown. It is set to 1 at once, so the tooltip shows on only one start.
        if(PlayerPrefs.GetInt("CompletedTooltip1") == 0)
        {
            PlayerPrefs.SetInt("CompletedTooltip1", 1);
            ShowTooltipEvent(EventTriggerType.Journal);
            isTooltipJournal = true;
        }

        CheckForSpAvailable();
        RefreshCurrencies();

        if(GoogleAnalytics.instance)
        {
            GoogleAnalytics.instance.LogScreen("Menu Main");
        }
    }

    public void RefreshCurrencies()
    {
        // Every label is read fresh from PlayerPrefs, so code that changes those keys only needs
        // to call this.
        lbl_Level.text = PlayerPrefs.GetInt(PrefsKeys.CharLevel(CharController.heroId)).ToString();
        // totalStars is summed in ProgressionController.Awake, which Unity runs before this Start.
        lbl_Stars.text = ProgressionController.totalStars + " / " + totalStarsLevels.ToString();
        lbl_Gems.text = PlayerPrefs.GetInt("GemPoints").ToString();
        // xpPoints is read as a percentage: 45 gives a fill of 0.45.
        fill_xpBar.fillAmount = PlayerPrefs.GetInt("xpPoints")/100f;
    }

    public void CheckForSpAvailable()
    {
        // There is one skill point per level above 1. At level 4 the hero has 3 points, so the
        // tooltip shows with 2 spent and hides with 3 spent.
        int totalSkillPoints = PlayerPrefs.GetInt(PrefsKeys.CharLevel(CharController.heroId)) - 1;
        int spentSkillPoints = PlayerPrefs.GetInt("SpentSkillPoints");
        if(spentSkillPoints < totalSkillPoints)
        {
            ShowTooltipEvent(EventTriggerType.SpUnlocked);
        }
        else
        {
            HideTooltipEvent(EventTriggerType.SpUnlocked);
        }
    }

    #region RESPONSE TO STORE CONTROLLERS
    /// <summary>
    /// Event code 1 is a currency refresh, 2 is a shop closing and 3 requests the gem shop.
    /// </summary>
    public void OnShopEvent(int shopId, int eventCode)
    {
        switch(eventCode)
        {
            case 1:
                RefreshCurrencies();
                break;
            case 2:
                // Shows the gem effect again, which was hidden when the shop opened.
                fxGem.SetActive(true);
                RefreshCurrencies();
                currentShop = null;
                // Only one branch runs, chosen by the id of the closing shop. Shop id 3 rechecks
                // skill points because points may have been spent there.
                if(shopId == 2 && isTooltipTrapUnlocked)
                {
                    HideTooltipEvent(EventTriggerType.TrapUnlocked);
                }
                else if(shopId == 4 && isTooltipJournal)
                {
                    HideTooltipEvent(EventTriggerType.Journal);
                }
                else if(shopId == 3)
                {
                    CheckForSpAvailable();
                }
                break;
            case 3:
                OnClickGemShop();
                break;
        }
    }
    #endregion

    #region RESPONSE TO OPTIONS TOGGLES
    /// <summary>
    /// isChecked is ignored. The flag is flipped from its stored value and the toggle is set to
    /// match it, so the sprite follows the setting.
    /// </summary>
    public void OnToggleEvent(UISpriteToggle toggle, bool isChecked)
    {
        if(toggle == toggleMusic)
        {
            GeneralConfig.allowMusic = !GeneralConfig.allowMusic;
            toggleMusic.ToggleTo(GeneralConfig.allowMusic);
            audioController.ToogleMusic();
        }
        else if(toggle == toggleAudio)
        {
            GeneralConfig.allowAudio = !GeneralConfig.allowAudio;
            toggleAudio.ToggleTo(GeneralConfig.allowAudio);
        }
    }
    #endregion

    #region RESPONSE TO CLICKS
    /// <summary>
    /// Each shop click handler follows the same pattern: it refuses while a shop or the gem shop is
    /// open, hides the gem effect, records the shop and opens it with OnShopEvent as the callback.
    /// </summary>
    public void OnClickConsumablesShop()
    {
        if(currentShop!=null)
        {
            return;
        }
        if(isGemShopActive)
        {
            return;
        }
        fxGem.SetActive(false);
        currentShop = windowShopConsumable;
        windowShopConsumable.Init(OnShopEvent);
        if(GoogleAnalytics.instance)
        {
            GoogleAnalytics.instance.LogScreen("Shop Consumable");
        }
    }

    public void OnClickTrapsShop()
    {
        if(currentShop!=null)
        {
            return;
        }
        if(isGemShopActive)
        {
            return;
        }
        fxGem.SetActive(false);
        currentShop = windowShopTrap;
        windowShopTrap.Init(OnShopEvent);
        if(GoogleAnalytics.instance)
        {
            GoogleAnalytics.instance.LogScreen("Shop Trap");
        }
    }

    public void OnClickSkillsShop()
    {
        if(currentShop!=null)
        {
            return;
        }
        if(isGemShopActive)
        {
            return;
        }
        fxGem.SetActive(false);
        currentShop = windowShopSkill;
        windowShopSkill.Init(OnShopEvent);
        if(GoogleAnalytics.instance)
        {
            GoogleAnalytics.instance.LogScreen("Shop Skill");
        }
    }

    public void OnClickJournal()
    {
        if(currentShop!=null)
        {
            return;
        }
        if(isGemShopActive)
        {
            return;
        }
        fxGem.SetActive(false);
        currentShop = windowJournal;
        windowJournal.Init(OnShopEvent);
        if(GoogleAnalytics.instance)
        {
            GoogleAnalytics.instance.LogScreen("Shop Journal");
        }
    }

    public void OnClickGemShop()
    {
        // There is no currentShop check here, so the gem shop can open over another shop, which
        // then still counts as current.
        isGemShopActive = true;
        windowShopGem.Init(OnShopEvent);
    }

    public void OnClickGemShopQuit()
    {
        if(!isGemShopActive)
        {
            return;
        }
        isGemShopActive = false;
        // With a shop underneath, that shop's gem label is refreshed, which also refreshes this
        // menu through event code 1. Without one, the gem effect returns.
        if(currentShop!=null)
        {
            currentShop.RefreshCurrencies();
        }
        else
        {
            fxGem.SetActive(true);
        }
        windowShopGem.TurnOff();
    }

    public void OnClickBack()
    {
        // Loads the scene at build index 0.
        Application.LoadLevel(0);
    }

    public void OnClickPlayLevel()
    {
        if(currentShop!=null)
        {
            return;
        }
        fxGem.SetActive(false);
        loadingScreen.SetActive(true);
        // The scene name is built from the selected pin: levelId 3 loads "Level3".
        Application.LoadLevel("Level" + progController.selectedPin.levelId);
    }

    /// <summary>
    /// With a threshold of 10 and 10 gems, the tooltip shows at full alpha and a fade is queued
    /// with a delay of 2. Above the threshold, a tooltip still flagged as shown fades at once.
    /// </summary>
    public void CheckGemsTooltip()
    {
        if(PlayerPrefs.GetInt("GemPoints") <= lowGemThreshold)
        {
            ShowTooltipEvent(EventTriggerType.LowGems);
            isGemTooltip = true;
            HideTooltipEvent(EventTriggerType.LowGems, 2);
        }
        else if(isGemTooltip)
        {
            HideTooltipEvent(EventTriggerType.LowGems);
            isGemTooltip = false;
        }
    }
    #endregion

    #region TOOLTIPS
    public void ShowTooltipEvent(EventTriggerType eventType)
    {
        switch(eventType)
        {
            case EventTriggerType.TrapUnlocked:
                tooltipsMain[0].SetActive(true);
                break;
            case EventTriggerType.SpUnlocked:
                tooltipsMain[1].SetActive(true);
                break;
            case EventTriggerType.OutOfPotions:
                tooltipsMain[2].SetActive(true);
                // Full alpha again after an earlier fade, as for LowGems below.
                tooltipsMain[2].GetComponentInChildren<UISprite>().alpha = 1f;
                break;
            case EventTriggerType.Journal:
                tooltipsMain[3].SetActive(true);
                break;
            case EventTriggerType.LowGems:
                tooltipsMain[4].SetActive(true);
                tooltipsMain[4].GetComponentInChildren<UISprite>().alpha = 1f;
                break;
        }
    }

    /// <summary>
    /// delay is used only by the two fading cases; the other cases deactivate the tooltip at once.
    /// </summary>
    public void HideTooltipEvent(EventTriggerType eventType, int delay = 0)
    {
        switch(eventType)
        {
            case EventTriggerType.TrapUnlocked:
                tooltipsMain[0].SetActive(false);
                break;
            case EventTriggerType.SpUnlocked:
                tooltipsMain[1].SetActive(false);
                break;
            case EventTriggerType.OutOfPotions:
                // This case and LowGems fade out through a new TweenAlpha each call rather than
                // deactivating, so the object stays active at alpha 0 until shown again.
                TweenAlpha tween1 = tooltipsMain[2].AddComponent<TweenAlpha>();
                tween1.from = 1f;
                tween1.to = 0f;
                tween1.duration = 0.2f;
                tween1.delay = delay;
                break;
            case EventTriggerType.Journal:
                tooltipsMain[3].SetActive(false);
                break;
            case EventTriggerType.LowGems:
                TweenAlpha tween2 = tooltipsMain[4].AddComponent<TweenAlpha>();
                tween2.from = 1f;
                tween2.to = 0f;
                tween2.duration = 0.2f;
                tween2.delay = delay;
                break;
        }
    }
    #endregion
}
