/*
 * When triggered, each living, non-immune, airborne enemy in the trigger area is moved to
 * lightPortalExitPlace and killed. Each such kill adds the rounded effectValue to the game's gold
 * when that value is positive.
 */
using UnityEngine;
using System.Collections;

public class LightPortalTrapBehaviour : TrapBehaviour
{
    public AudioPlayer audioPlayer;

    public GameObject trapFx;

    public Vector3 lightPortalExitPlace = new Vector3(-999, -999, -999);

    private GameController game;

    private void Awake()
    {
        base.Awake();

        game = GameObject.Find("GameController").GetComponent<GameController>();
    }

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
            // Unlike the delayed traps, the portal acts in the same frame as the trigger.
            LightPortalTrap();
        }
    }

    public void LightPortalTrap()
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

            // Only airborne enemies are taken; one on the ground is skipped.
            if (!enemy.isOnAir)
            {
                continue;
            }

            // The effect and sound restart once for each enemy taken.
            trapFx.particleSystem.Play();

            audioPlayer.PlayAudio(1, false);

            enemy.transform.position = lightPortalExitPlace;

            enemy.KillUnit();

            if (effectValue > 0)
            {
                // Example: effectValue 2.6 adds 3 gold per enemy.
                game.goldAmount += Mathf.RoundToInt(effectValue);
            }
        }

        foreach (Enemy e in _listRemove)
        {
            enemyList.Remove(e);
        }
    }
}
