/*
 * 0.4 s after a trigger the spike animation plays and each living, non-immune enemy in the trigger
 * area takes damage. Enemies for which ReceiveDamage returns true are dropped from enemyList.
 */
using UnityEngine;
using System.Collections;

public class SpikedTrapBehaviour : TrapBehaviour
{
    public AudioPlayer audioPlayer;

    private void Start()
    {
        base.Start();

        audioPlayer.PlayAudio(0, false);
    }

    private void Update()
    {
        base.Update();

        if (CheckTrigger())
        {
            currentCooldown = cooldown;
            Invoke("SpikedTrap", 0.4f);
        }
    }

    public void SpikedTrap()
    {
        audioPlayer.PlayAudio(1, false);

        animationControl.Play("Trigger");

        ArrayList _listRemove = new ArrayList();

        Enemy[] list = new Enemy[enemyList.Count];
        // The loop runs over a copy so that enemyList can change while it runs without breaking
        // the enumeration.
        enemyList.CopyTo(list);

        foreach (Enemy enemy in list)
        {
            if (enemy == null)
                continue;

            if (enemy.dead)
                continue;

            if (enemy.IsImmuneToTrap(trapId))
                continue;

            if (enemy.ReceiveDamage(damage, 0, myTransform.position, false))
            {
                _listRemove.Add(enemy);
            }
        }

        // Removal waits until after the loop for the same reason.
        foreach (Enemy e in _listRemove)
        {
            enemyList.Remove(e);
        }
    }
}
