using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial layer of the level HUD: the numbered level 1 tooltips, the event tooltips shown once
/// when their situation first comes up, and the HUD parts the tutorial reveals step by step.
/// Closing a tooltip reports code 1.
/// </summary>
public class GUITutorial : MonoBehaviour
{
    /// <summary>
    /// Each value maps to its slot in tooltipsEvent.
    /// </summary>
    public enum EventTriggerType
    {
        Minimap,
        Skill1,
        DirectionalTrap,
        LowHp,
        LowMp
    }

    public delegate void EventTriggerCallback(GameObject obj, int eventCode);
    public EventTriggerCallback onTriggerEvent;

    [Header("HUD parts")]
    public GameObject hudActionBtn;
    public GameObject hudBag;
    public GameObject hudMinimap;
    public GameObject hudCamMinimap;
    public GameObject hudPlayerCard;
    public GameObject hudPotions;
    public GameObject hudTrapDock;
    public GameObject hudReleaseWave;
    public GameObject hudSkill1;
    public GameObject hudSkill2;

    [Header("Tooltips")]
    /// <summary>
    /// Indexed by the tutorial's running tooltip number, which starts at 1.
    /// </summary>
    public GameObject[] tooltipL1;
    public GameObject[] tooltipsEvent;
    public int eventTooltipTime = 4;

    public void ShowTooltipLevel1(int index)
    {
        tooltipL1[index].SetActive(true);
        tooltipL1[index].GetComponentInChildren<UISprite>().alpha = 1f;
    }

    public void HideTooltipLevel1(int index, int fadeDelay)
    {
        StartCoroutine(HideAfter(tooltipL1[index], fadeDelay));
    }

    public void ShowTooltipEvent(EventTriggerType eventType)
    {
        tooltipsEvent[(int)eventType].SetActive(true);
    }

    public void HideTooltipEvent(EventTriggerType eventType, int delay)
    {
        StartCoroutine(HideAfter(tooltipsEvent[(int)eventType], delay));
    }

    /// <summary>
    /// The close button of every tooltip.
    /// </summary>
    public void OnClickCloseTooltip()
    {
        if (onTriggerEvent != null)
            onTriggerEvent(gameObject, 1);
    }

    /// <summary>
    /// A win (code 2) clears every tooltip still shown.
    /// </summary>
    public void CallbackGameController(GameObject obj, int eventCode)
    {
        if (eventCode != 2)
            return;

        foreach (GameObject tooltip in tooltipL1)
            if (tooltip != null) tooltip.SetActive(false);
        foreach (GameObject tooltip in tooltipsEvent)
            tooltip.SetActive(false);
    }

    /// <summary>
    /// The first directional trap placed (code 1) explains turning traps.
    /// </summary>
    public void CallbackTrapHandler(GameObject obj, int eventCode)
    {
        if (eventCode == 1 && obj.GetComponent<TrapBehaviour>().allowRotation)
            ShowEventOnce(EventTriggerType.DirectionalTrap, PrefsKeys.CompletedEvent_DirectionalTrap);
    }

    /// <summary>
    /// Being hit (code 3) with low health, or using a skill (4, 5) with low mana, explains potions.
    /// </summary>
    public void CallbackPlayer(GameObject obj, int eventCode)
    {
        Player player = obj.GetComponent<Player>();
        if (eventCode == 3 && player.HealthPercent <= GameController._lowLifeThreshold)
            ShowEventOnce(EventTriggerType.LowHp, PrefsKeys.CompletedEvent_LowHp);
        else if ((eventCode == 4 || eventCode == 5) && player.ManaPercent <= GameController._lowManaThreshold)
            ShowEventOnce(EventTriggerType.LowMp, PrefsKeys.CompletedEvent_LowMp);
    }

    private void ShowEventOnce(EventTriggerType eventType, string completedKey)
    {
        if (PlayerPrefs.GetInt(completedKey) == 1)
            return;

        PlayerPrefs.SetInt(completedKey, 1);
        ShowTooltipEvent(eventType);
        HideTooltipEvent(eventType, eventTooltipTime);
    }

    private IEnumerator HideAfter(GameObject tooltip, int delay)
    {
        yield return new WaitForSeconds(delay);
        tooltip.SetActive(false);
    }
}
