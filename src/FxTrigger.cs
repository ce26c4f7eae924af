using UnityEngine;

/// <summary>
/// The hero's effects: the frenzy aura for the skill's duration and the knocked-down stars.
/// </summary>
public class FxTrigger : MonoBehaviour
{
    public GameObject frenzyFx;
    public GameObject knockedFx;
    public float frenzyTime;

    /// <summary>
    /// Animation event of the frenzy clip.
    /// </summary>
    public void OnFrenzyStart()
    {
        frenzyFx.particleSystem.Play();
        Invoke("OnFrenzyExit", frenzyTime);
    }

    public void OnFrenzyExit()
    {
        frenzyFx.particleSystem.Stop();
    }

    /// <summary>
    /// Animation event of the knocked clip.
    /// </summary>
    public void OnKnockedEnter()
    {
        knockedFx.particleSystem.Play();
    }

    public void OnKnockedExit()
    {
        knockedFx.particleSystem.Stop();
    }
}
