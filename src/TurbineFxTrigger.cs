/*
 * Plays the particle system on the assigned wind effect object whenever StartFx is called.
 */
using UnityEngine;

public class TurbineFxTrigger : MonoBehaviour
{
    public GameObject windFx;

    public void StartFx()
    {
        windFx.particleSystem.Play();
    }
}
