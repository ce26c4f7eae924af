using UnityEngine;

/// <summary>
/// Names of all saved progress keys; changing a string orphans existing saved data.
/// </summary>
public class PrefsKeys
{
    public const string FirstPlay = "FirstPlay";

    #region Common PlayerPrefs
    public const string XpPoints = "xpPoints";
    public const string GemPoints = "GemPoints";
    public const string SpentSkillPoints = "SpentSkillPoints";
    public const string SpentStarPoints = "SpentStarPoints";
    public const string SelectedHero = "SelectedHero";
    public const string SceneryLevelMap = "SceneryLevelMap";
    public const string SceneryLevelProfile = "SceneryLevelProfile";

    public const string HighestKillStreak = "HighestKillStreak";

    public const string CompletedEvent_DirectionalTrap = "CompletedEvent1";
    public const string CompletedEvent_LowHp = "CompletedEvent2";
    public const string CompletedEvent_LowMp = "CompletedEvent3";
    public const string CompletedEvent_Minimap = "CompletedEvent4";

    public const string CompletedTooltip_Journal = "CompletedTooltip1";

    #endregion
    #region Dynamic PlayerPrefs
    #region Hero
    /// <summary>
    /// No separator, so ids concatenate directly, e.g. heroId 12 gives "CharLevel12".
    /// </summary>
    public static string CharLevel (int heroId) { return "CharLevel" + heroId; }

    // Store the highest stars won on Level
    public static string StarsOnLevel(int levelId)           { return "StarsOnLevel" + levelId; }

    #endregion
    #region Trap
    // Store the highest level purchased (0 ~ 5)
    public static string TrapLevel(string trapId)            { return "Level_Trap" + trapId; }

    // Store the status of trap (0 ~ 2)
    public static string TrapStatus(string trapId)           { return "Status_Trap" + trapId; }

    // Store which trap is on selected Slot (TrapSlot1, Slot2, Slot3) 
    public static string SelectedTrapSlot(string slotNum)    { return "SelectedTrapSlot" + slotNum; }

    // Icon Sprites for Trap Status 1
    public static string TrapIcon(string trapId)             { return "Icon_Trap" + trapId; }

    // Icon Sprites for Trap Status 0
    public static string TrapIconBlack(string trapId)        { return "Icon_Trap" + trapId + "_Inactive"; }

    // Icon Sprites for Trap Status 2
    public static string TrapIconColor(string trapId)        { return "Icon_Trap" + trapId + "_Up"; }

    // Preview 3D Model Sprites
    public static string Spr_TrapPreview(string trapId)      { return "Img_Trap" + trapId; }

    #endregion
    #region Skill
    /// <summary>
    /// Example: skill 2, upgrade 3 gives "Level_Sk2Up3".
    /// </summary>
    public static string SkillLevel(int skillId, int up)     { return string.Format("Level_Sk{0}Up{1}", skillId, up); }
    public static string SkillTotalLevel(string skillId)     { return "TotalLevel" + skillId; }

    #region Sprites

    // This is an important way to differentiating the modifiers of trap and skill upgrades
    public static string SkillNodeModifierIcon(string modifier)
    {
        return "SkillNode" + modifier;
    }
    #endregion
    #endregion

    public static string ItemAmount(string itemId) { return "Item" + itemId + "Amt"; }

    public static string Skill1StatusByHero(string heroId) { return "Skill1StatusHero" + heroId; }
    public static string Skill2StatusByHero(string heroId) { return "Skill2StatusHero" + heroId; }

    public static string TutorialCompletedLevel(int levelId) { return "TutorialCompletedLevel" + levelId; }
    public static string TutorialCompletedShop(int shopId) { return "TutorialCompletedShop" + shopId; }

    #endregion

}
