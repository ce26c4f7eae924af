/*
 * A clickable entry that reports event code 1 to its callback when clicked. It shows selection by
 * tinting its first child UISprite black, or white when deselected. Init must run before Select.
 */
using UnityEngine;
using System.Collections.Generic;

public class SectionMinor : MonoBehaviour
{
    public delegate void SectionMinorDelegate(SectionMinor section, int eventCode);
    protected SectionMinorDelegate onSectionEvent;

    private UISprite spr_Bg;
    public List<int> itemsId = new List<int>();
    public void Init(SectionMinorDelegate callback)
    {
        onSectionEvent = callback;
        spr_Bg = GetComponentInChildren<UISprite>();
    } 

    void Update ()
    {
    
    }

    public void OnClick()
    {
        onSectionEvent(this, 1);
    }

    public void Select(bool doSelect)
    {
        if(doSelect)
        {
            spr_Bg.color = Color.black;
        }
        else
        {
            spr_Bg.color = Color.white;
        }
    }
}
