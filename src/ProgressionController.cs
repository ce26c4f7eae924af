/*
 * Drives the level map. It sums the stored stars per level, sets up each level pin from its XML
 * row, colours the unlocked regions, animates a newly unlocked level and shows the name and
 * description of the selected pin. Awake computes the static totalStars, which MenuController
 * reads in its Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProgressionController : MonoBehaviour
{
    /// <summary>
    /// CheckStars reads the stars for levels 1 to 10, whatever the pin count.
    /// </summary>
    private int totalLevels = 10;
    public static int totalStars;

    public TextAsset xmlLevelsInfo;

    public UISprite[] sprs_coloredLevels;

    [Space(10)]
    public LevelPinItem[] pins_Levels;

    public Transform pinMarker;

    private int currentMapLevel;
    private int[] starsOnLevel;
    public LevelPinItem selectedPin;
    public UILabel lbl_LevelName;
    public UILabel lbl_LevelDescription;
    private GameObject levelInfo;
    private List<List<string>> levelsInfo;

    void Awake ()
    {
        levelInfo = lbl_LevelDescription.transform.parent.gameObject;
        levelInfo.SetActive(false);
        CheckStars();
    }

    void Start ()
    {
        XMLHandler xmlHandler = new XMLHandler(xmlLevelsInfo);
        levelsInfo = xmlHandler.GetAllLevelsInfoFromXml();

        currentMapLevel = PlayerPrefs.GetInt("SceneryLevelMap");
        // CheckMapPin runs before CheckColorMap can raise currentMapLevel. A newly unlocked pin is
        // therefore revealed by AnimateLevelUnlock rather than ShowPin, and the pin then selected
        // belongs to the new level. The stored map level must be at least 1 for that index.
        CheckMapPin();
        CheckColorMap();
        OnClickPinEvent(pins_Levels[currentMapLevel - 1]);
    }

    public void CheckStars()
    {
        totalStars = 0;
        starsOnLevel = new int[totalLevels];
        for(int i=0; i<totalLevels; i++)
        {
            starsOnLevel[i] = PlayerPrefs.GetInt(PrefsKeys.StarsOnLevel(i + 1));
            totalStars += starsOnLevel[i];
        }
    }

    public void CheckColorMap()
    {
        for(int i=0; i<currentMapLevel; i++)
        {
            Color colorAux = sprs_coloredLevels[i].color;
            colorAux.a = 1f;
            sprs_coloredLevels[i].color = colorAux;
        }
        int profileLevel = PlayerPrefs.GetInt("SceneryLevelProfile");

        // Example: with map level 3 and profile level 4, the map level becomes 4 and is saved, and
        // region 4 fades in.
        if(profileLevel > currentMapLevel)
        {
            currentMapLevel = profileLevel;
            PlayerPrefs.SetInt("SceneryLevelMap", currentMapLevel);
            AnimateLevelUnlock(profileLevel);
        }
    }

    public void AnimateLevelUnlock(int levelId)
    {
        // levelId is 1-based. The region fades in after a delay of 1, then the banner slides to
        // its parent's origin after a delay of 1.2.
        TweenAlpha tweenAlpha = sprs_coloredLevels[levelId-1].gameObject.AddComponent<TweenAlpha>();
        tweenAlpha.from = 0f;
        tweenAlpha.to = 1f;
        tweenAlpha.duration = 0.7f;
        tweenAlpha.delay = 1f;
        TweenPosition tweenPos = pins_Levels[levelId-1].banner.gameObject.AddComponent<TweenPosition>();
        tweenPos.from = pins_Levels[levelId-1].banner.localPosition;
        tweenPos.to = Vector3.zero;
        tweenPos.duration = 0.7f;
        tweenPos.delay = 1.2f;
        pins_Levels[levelId-1].myCollider.enabled = true;
    }
        
    public void CheckMapPin()
    {
        for(int i=0; i<pins_Levels.Length; i++)
        {
            int earnedStars = PlayerPrefs.GetInt(PrefsKeys.StarsOnLevel(i + 1));
            // levelsInfo needs one row per pin, in pin order.
            pins_Levels[i].Init(OnClickPinEvent, levelsInfo[i], earnedStars);
            if(i < currentMapLevel)
            {
                pins_Levels[i].ShowPin();
            }
        }
    }

    public void OnClickPinEvent(LevelPinItem pin)
    {
        selectedPin = pin;
        RefreshLevelInfo();
    }

    public void RefreshLevelInfo()
    {
        lbl_LevelName.text = selectedPin.levelName;
        lbl_LevelDescription.text = selectedPin.levelDescription;
        pinMarker.position = selectedPin.transform.position;
        levelInfo.SetActive(true);
    }
}
