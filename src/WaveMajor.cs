/*
 * Holds one wave read from XML: its id, its bonus, its sub-wave unit lists, and the per-sub-wave
 * unit totals and release thresholds. It hands out the sub-waves in order through GetNextSubWave.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaveMajor : System.Object
{

    public string waveId;
    public int bonus;
    public int totalSubwaves;
    private int currentSubwave;
    private bool activated;
    public List<int> totalUnitsSubwaves = new List<int>();
    public List<int> releaseAmountSubwaves = new List<int>();

    ArrayList subWavesArray = new ArrayList();

    /// <summary>
    /// The attributes are laid out as id, bonus, then pairs of unit total and release amount. For
    /// example, ["1","50","10","0","8","3"] gives totalUnitsSubwaves [10, 8] and
    /// releaseAmountSubwaves [0, 3].
    /// </summary>
    public void SetWaveAttributes(ArrayList waveAttributesArray, ArrayList subwavesAl)
    {
        waveId = System.Convert.ToString(waveAttributesArray[0]);
        bonus = System.Convert.ToInt32(waveAttributesArray[1]);
        subWavesArray = subwavesAl;
        totalSubwaves = subWavesArray.Count;

        for (int i = 2; i < waveAttributesArray.Count; i+= 2)
        {
            totalUnitsSubwaves.Add(System.Convert.ToInt32(waveAttributesArray[i]));
        }

        for (int i = 3; i < waveAttributesArray.Count; i+= 2)
        {
            releaseAmountSubwaves.Add(System.Convert.ToInt32(waveAttributesArray[i]));
        }
    }

    /// <summary>
    /// currentSubwave counts the sub-waves handed out, so the first call makes it 1 and returns
    /// element 0. Once every sub-wave has been given out, the method returns null.
    /// </summary>
    public ArrayList GetNextSubWave()
    {
        if (subWavesArray.Count > currentSubwave)
        {
            currentSubwave++;

            return subWavesArray[currentSubwave-1] as ArrayList;
        }

        return null;
    }

    public bool HasMoreSubWaves()
    {
        // True while fewer sub-waves have been handed out than the wave holds.
        if (currentSubwave < totalSubwaves)
            return true;
        else
            return false;
    }

    public int WaveId
    {
        get
        {
            // Parses the string id; a non-numeric id throws a FormatException.
            return System.Convert.ToInt32(waveId);
        }
    }

    public int CurrentSubWave
    {
        get { return currentSubwave; }
    }

    public bool Activated
    {
        get { return activated; }
        set { activated = value; }
    }
}
