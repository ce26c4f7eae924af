/*
 * 0.9 s after a trigger, each living, non-immune enemy in the trigger area gets damage and a
 * springForce push along a direction fixed at trigger time. Afterwards enemyList is emptied.
 */
using UnityEngine;

public class SpringTrapBehaviour : TrapBehaviour
{
    public AudioPlayer audioPlayer;

    /// <summary>
    /// Push power of the spring.
    /// </summary>
    public int springForce;

    private Vector3 direction;

    // Use this for initialization
    private void Start()
    {
        base.Start();

        audioPlayer.PlayAudio(0, false);
    }

    // Update is called once per frame
    private void Update()
    {
        base.Update();

        if (CheckTrigger())
        {
            currentCooldown = cooldown;

            direction = myTransform.forward;
            // Only the height is replaced: forward (0, 0, 1) becomes (0, 0.5, 1), which is not
            // normalized.
            direction = new Vector3(direction.x, 0.5f, direction.z);

            Invoke("SpringTrap", 0.9f);
        }
    }

    public void SpringTrap()
    {
        audioPlayer.PlayAudio(1, false);

        animationControl.Play("Trigger");

        Enemy[] list = new Enemy[enemyList.Count];
        enemyList.CopyTo(list);

        foreach (Enemy enemy in list)
        {
            if (enemy == null)
                continue;

            if (enemy.dead)
                continue;

            if (enemy.IsImmuneToTrap(trapId))
                continue;

            enemy.ReceiveDamage(damage, springForce, direction, true);
        }

        // All entries are dropped, skipped ones included; an enemy is only listed again on a new
        // enter event.
        enemyList.Clear();
    }
}
