using UnityEngine;

/// <summary>
/// The journal: sections that expand and collapse, and one selected entry at a time.
/// </summary>
public class JournalShopController : ShopController
{
    public SectionMajor[] sections;

    private SectionMinor selectedEntry;
    private bool activated;

    public override void Init(ShopEventDelegate callback)
    {
        base.Init(callback);

        if (!activated)
        {
            activated = true;
            foreach (SectionMajor section in sections)
            {
                section.Init(OnSectionEvent, OnEntryEvent);
            }
        }
    }

    /// <summary>
    /// A section opening or closing needs nothing more from the journal.
    /// </summary>
    public void OnSectionEvent(SectionMajor section, int eventCode)
    {
    }

    public void OnEntryEvent(SectionMinor entry, int eventCode)
    {
        if (selectedEntry != null)
        {
            selectedEntry.Select(false);
        }
        selectedEntry = entry;
        selectedEntry.Select(true);
    }
}
