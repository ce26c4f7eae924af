using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One hero skill with the ranks bought in its upgrade nodes. Row 0 of the skill's data holds the
/// base stats; each node row adds its value for the node's rank to the stat its modifier names.
/// </summary>
public class Skill
{
    private float cooldown;
    private float mpCost;
    private float damage;
    private float duration;
    private float range;
    private float effectValue;
    private string uniqueEffect;

    /// <summary>
    /// Skill row: 0 id, 1 name, 2 description, 3 cooldown, 4 mp cost, 5 damage, 6 duration,
    /// 7 range, 8 effect value, 9 unique effect. Node rows: 0 name, 1 modifier, 2 description
    /// format, 3..7 the value at ranks 1..5.
    /// </summary>
    public void Init(string skillId, TextAsset skillsXml, int up1, int up2, int up3, int up4, int up5)
    {
        XMLHandler handler = new XMLHandler(skillsXml);
        List<List<string>> rows = handler.GetTypeUpgradesFromXML(skillId, "skill");

        List<string> skill = rows[0];
        cooldown = Parse(skill[3]);
        mpCost = Parse(skill[4]);
        damage = Parse(skill[5]);
        duration = Parse(skill[6]);
        range = Parse(skill[7]);
        effectValue = Parse(skill[8]);
        uniqueEffect = skill[9];

        int[] ranks = { up1, up2, up3, up4, up5 };
        for (int i = 0; i < ranks.Length && i + 1 < rows.Count; i++)
        {
            if (ranks[i] > 0)
                ApplyUpgrade(rows[i + 1], ranks[i]);
        }
    }

    private void ApplyUpgrade(List<string> node, int rank)
    {
        string value = node[2 + rank];
        switch (node[1])
        {
            case "cooldown": cooldown += Parse(value); break;
            case "mpcost": mpCost += Parse(value); break;
            case "damage": damage += Parse(value); break;
            case "duration": duration += Parse(value); break;
            case "range": range += Parse(value); break;
            case "effect": effectValue += Parse(value); break;
            case "unique": uniqueEffect = value; break;
        }
    }

    private static float Parse(string value)
    {
        return (float)System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    public float GetCooldown() { return cooldown; }
    public float GetMPcost() { return mpCost; }
    public int GetDamage() { return Mathf.RoundToInt(damage); }
    public float GetDuration() { return duration; }
    public float GetRange() { return range; }
    public int GetEffectValue() { return Mathf.RoundToInt(effectValue); }
    public string GetUniqueEffect() { return uniqueEffect; }
}
