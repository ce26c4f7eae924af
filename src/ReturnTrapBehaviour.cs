/*
 * 0.4 s after a trigger, each living, non-immune enemy still listed in the trigger area is moved
 * to a random spawn point. The spawn point comes from the WaveHandler found by tag in Start.
 */
using UnityEngine;
using System.Collections;

public class ReturnTrapBehaviour : TrapBehaviour
{
    public AudioPlayer audioPlayer;

    public GameObject trapFx;

    protected WaveHandler waveHandler;


    private void Start()
    {
        base.Start();

        audioPlayer.PlayAudio(0, false);

        waveHandler = GameObject.FindGameObjectWithTag("WaveHandler").GetComponent<WaveHandler>();
    }

    private void Update()
    {
        base.Update();

        if (CheckTrigger())
        {
            currentCooldown = cooldown;
            // Because of the delay, enemyList is read 0.4 s after the trigger, not at the trigger
            // moment.
            Invoke("ReturnTrap", 0.4f);
        }
    }

    public void ReturnTrap()
    {
        ArrayList _listRemove = new ArrayList();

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

            audioPlayer.PlayAudio(1, false);

            trapFx.particleSystem.Play();

            // Each enemy gets its own GetRandomSpawnPoint call, so enemies can land at different
            // points.
            enemy.transform.position = waveHandler.GetRandomSpawnPoint().position;
        }

        foreach (Enemy e in _listRemove)
        {
            enemyList.Remove(e);
        }
    }
}
