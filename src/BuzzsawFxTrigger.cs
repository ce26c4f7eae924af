/*
 * Hooks for the buzzsaw's effects: startSmoke only plays the smoke particles, while startSparks
 * plays the sparks and fires the Buzzsaw component looked up in Start.
 */
using UnityEngine;

public class BuzzsawFxTrigger : MonoBehaviour
{
    public GameObject smokeFx;
    public GameObject sparksFx;
    public GameObject buzzsaw;
    private Buzzsaw saw;

    void Start()
    {
        saw = buzzsaw.GetComponent<Buzzsaw>();
    }

    public void startSmoke()
    {
        smokeFx.particleSystem.Play();
    }

    public void startSparks()
    {
        sparksFx.particleSystem.Play();
        saw.Shoot();
    }
}
