using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Reads the game's data files. Each element is one row whose columns are its attributes in
/// document order; an element's upgrade children are the rows after it.
/// </summary>
public class XMLHandler
{
    private XmlDocument doc = new XmlDocument();

    public XMLHandler(TextAsset xml)
    {
        doc.LoadXml(xml.text);
    }

    private static List<string> Row(XmlNode node)
    {
        List<string> row = new List<string>();
        foreach (XmlAttribute attribute in node.Attributes)
        {
            row.Add(attribute.Value);
        }
        return row;
    }

    private XmlNode Find(string type, string id)
    {
        foreach (XmlNode node in doc.DocumentElement.SelectNodes(type))
        {
            if (node.Attributes["id"].Value == id)
                return node;
        }
        return null;
    }

    private static List<List<string>> WithUpgrades(XmlNode node)
    {
        List<List<string>> rows = new List<List<string>>();
        rows.Add(Row(node));
        foreach (XmlNode upgrade in node.SelectNodes("upgrade"))
        {
            rows.Add(Row(upgrade));
        }
        return rows;
    }

    /// <summary>
    /// A monster's immune traps, when it has any, follow its columns as one list.
    /// </summary>
    public ArrayList GetUnitAttributesFromXml(string id, string unitType)
    {
        XmlNode unit = Find(unitType, id);
        ArrayList attributes = new ArrayList(Row(unit));
        List<string> immuneTraps = new List<string>();
        foreach (XmlNode immune in unit.SelectNodes("immune"))
        {
            immuneTraps.Add(immune.Attributes["trap"].Value);
        }
        if (immuneTraps.Count > 0)
            attributes.Add(immuneTraps);
        return attributes;
    }

    public List<List<string>> GetAllLevelsInfoFromXml()
    {
        List<List<string>> levels = new List<List<string>>();
        foreach (XmlNode level in doc.DocumentElement.SelectNodes("level"))
        {
            levels.Add(Row(level));
        }
        return levels;
    }

    public List<List<string>> GetTypeUpgradesFromXML(string id, string type)
    {
        return WithUpgrades(Find(type, id));
    }

    public List<List<List<string>>> GetAllTypeUpgradesFromXML(string type)
    {
        List<List<List<string>>> all = new List<List<List<string>>>();
        foreach (XmlNode node in doc.DocumentElement.SelectNodes(type))
        {
            all.Add(WithUpgrades(node));
        }
        return all;
    }

    /// <summary>
    /// Rows of type and id, e.g. ["trap", "3"].
    /// </summary>
    public List<List<string>> GetUnlockablesByLevel(string levelId)
    {
        List<List<string>> unlockables = new List<List<string>>();
        XmlNode level = Find("level", levelId);
        if (level == null)
            return unlockables;
        foreach (XmlNode unlock in level.SelectNodes("unlock"))
        {
            unlockables.Add(Row(unlock));
        }
        return unlockables;
    }

    /// <summary>
    /// Builds each wave through WaveMajor.SetWaveAttributes: the attributes are id, bonus, then
    /// per sub-wave its total units (the sum of its amounts) and its release amount; each sub-wave
    /// is one list per spawn point of enemy ids and amounts in turn.
    /// </summary>
    public ArrayList GetWavesFromXml()
    {
        ArrayList waves = new ArrayList();
        foreach (XmlNode waveNode in doc.DocumentElement.SelectNodes("wave"))
        {
            ArrayList attributes = new ArrayList();
            attributes.Add(waveNode.Attributes["id"].Value);
            attributes.Add(waveNode.Attributes["bonus"].Value);
            ArrayList subwaves = new ArrayList();
            foreach (XmlNode subwaveNode in waveNode.SelectNodes("subwave"))
            {
                int units = 0;
                ArrayList subwave = new ArrayList();
                foreach (XmlNode spawnNode in subwaveNode.SelectNodes("spawnpoint"))
                {
                    ArrayList spawn = new ArrayList();
                    foreach (XmlNode enemy in spawnNode.SelectNodes("enemy"))
                    {
                        spawn.Add(enemy.Attributes["id"].Value);
                        spawn.Add(enemy.Attributes["amount"].Value);
                        units += System.Convert.ToInt32(enemy.Attributes["amount"].Value);
                    }
                    subwave.Add(spawn);
                }
                subwaves.Add(subwave);
                attributes.Add(units.ToString());
                attributes.Add(subwaveNode.Attributes["release"].Value);
            }
            WaveMajor wave = new WaveMajor();
            wave.SetWaveAttributes(attributes, subwaves);
            waves.Add(wave);
        }
        return waves;
    }
}
