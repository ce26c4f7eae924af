/*
 * An expandable section holding SectionMinor children. Init passes the minor callback to each
 * child and starts collapsed. The expand toggle shows or hides the child table and then reports
 * event code 1 to the owner.
 */
using UnityEngine;

public class SectionMajor : MonoBehaviour
{
    public delegate void SectionMajorDelegate(SectionMajor section, int eventCode);

    public UITable tableSectionMinor;
    public UISpriteToggle toggleExpand;

    private SectionMinor[] sectionsMinor;

    protected SectionMajorDelegate onSectionEvent;

    public void Init(SectionMajorDelegate callback, SectionMinor.SectionMinorDelegate callback2)
    {
        onSectionEvent = callback;
        // The table is active only while the children are collected, since GetComponentsInChildren
        // skips inactive objects by default.
        tableSectionMinor.gameObject.SetActive(true);
        sectionsMinor = GetComponentsInChildren<SectionMinor>();
        for(int i=0; i<sectionsMinor.Length; i++)
        {
            sectionsMinor[i].Init(callback2);
        }
        tableSectionMinor.gameObject.SetActive(false);
        toggleExpand.Init(OnToggleEvent, false);
    } 

    void Update ()
    {
    
    }

    public void OnToggleEvent(UISpriteToggle toggle, bool isChecked)
    {
        // An unchecked value expands the table and checks the toggle; a checked value collapses
        // the table and unchecks it.
        if(!isChecked)
        {
            tableSectionMinor.gameObject.SetActive(true);
            toggleExpand.ToggleTo(true);
        }
        else
        {
            tableSectionMinor.gameObject.SetActive(false);
            toggleExpand.ToggleTo(false);
        }
        onSectionEvent(this, 1);
	} 
}
