/*
 * Slows enemies while they stand in the trigger area, and shows its idle particles only while the
 * area is empty.
 */
using UnityEngine;

public class StickyTrapBehaviour : TrapBehaviour
{
    public AudioPlayer audioPlayer;

    public GameObject trapFx;


    private void Start()
    {
        base.Start();

        audioPlayer.PlayAudio(0, false);
    }

    private void FixedUpdate()
    {
        // Checked every fixed step, so the particle state follows enemyList within one step.
        if (enemyList.Count > 0)
        {
            if (trapFx.particleSystem.isPlaying)
            {
                trapFx.particleSystem.Stop();
            }
        }
        else
        {
            if (!trapFx.particleSystem.isPlaying)
            {
                trapFx.particleSystem.Play();
            }
        }
    }

    public override void OnEnemyEnter(Enemy other)
    {
        base.OnEnemyEnter(other);

        audioPlayer.PlayAudio(1, false);

        // effectValue is passed on entry, while leaving passes -1.
        other.AdjustMoveSpeed(effectValue);
    }

    public override void OnEnemyLeave(Enemy other)
    {
        base.OnEnemyLeave(other);

        other.AdjustMoveSpeed(-1);
    }
}
