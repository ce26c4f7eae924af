using UnityEngine;

public class ExhaustFxTrigger : MonoBehaviour
{
    public GameObject airFx;

    /// <summary>
    /// Called every physics step while the trap works, so the effect is only started once.
    /// </summary>
    public void StartFx()
    {
        if (!airFx.particleSystem.isPlaying)
            airFx.particleSystem.Play();
    }

    public void StopFx()
    {
        airFx.particleSystem.Stop();
    }
}
