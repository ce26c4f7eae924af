using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A level on the map: hidden pins keep their banner raised and their collider off until shown.
/// </summary>
public class LevelPinItem : MonoBehaviour
{
    public delegate void PinEventDelegate(LevelPinItem pin);

    public Transform banner;
    public Collider myCollider;
    public UISprite spr_Stars;

    [HideInInspector]
    public int levelId;
    [HideInInspector]
    public string levelName;
    [HideInInspector]
    public string levelDescription;

    protected PinEventDelegate onPinEvent;

    /// <summary>
    /// levelInfo layout: 0 id, 1 name, 2 description.
    /// </summary>
    public void Init(PinEventDelegate callback, List<string> levelInfo, int earnedStars)
    {
        onPinEvent = callback;
        levelId = System.Convert.ToInt32(levelInfo[0]);
        levelName = levelInfo[1];
        levelDescription = levelInfo[2];
        spr_Stars.spriteName = "Pin_Stars" + earnedStars;
    }

    public void ShowPin()
    {
        banner.localPosition = Vector3.zero;
        myCollider.enabled = true;
    }

    public void OnClick()
    {
        onPinEvent(this);
    }
}
