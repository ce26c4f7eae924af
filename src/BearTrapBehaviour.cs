/*
 * Catches a single enemy: when TrapBehaviour's trigger check passes, BearTrap waits half a second,
 * hits the first enemy in enemyList, stops its movement for duration seconds, then lets it move
 * again, empties the list and removes the trap.
 */
using UnityEngine;
using System.Collections;

public class BearTrapBehaviour : TrapBehaviour
{
    public AudioPlayer audioPlayer;

    // Use this for initialization
    void Start()
    {
        base.Start();
        audioPlayer.PlayAudio(0, false);
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
        if (CheckTrigger())
        {
            // The cooldown is extended by the hold time; for example, cooldown 3 and duration 2
            // give 5 seconds.
            currentCooldown = cooldown + duration;
            StartCoroutine("BearTrap");
        }
    }

    public IEnumerator BearTrap()
    {
        yield return new WaitForSeconds(0.5f);
        audioPlayer.PlayAudio(1, false);
        animationControl.Play("Trigger");

        if (enemyList.Count > 0)
        {
            Enemy enemy = enemyList[0];

            // These early exits skip RemoveTrap, so the trap stays in place when the first enemy
            // is missing, dead or immune.
            if (enemy == null) yield break;
            if (enemy.dead) yield break;
            if (enemy.IsImmuneToTrap(trapId)) yield break;

            enemy.AllowMove = false;

            if (enemy.ReceiveDamage(damage, 0, myTransform.position, false))
            {
                enemyList.Remove(enemy);
            }

            yield return new WaitForSeconds(duration);

            if (enemy != null)
            {
                enemy.AllowMove = true;
            }

            enemyList.Clear();
            RemoveTrap();
        }
    }
}
