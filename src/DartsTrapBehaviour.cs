/*
 * Fires darts at every enemy in range. A trigger schedules DartsTrap half a second later, which
 * plays sound and particles, damages each eligible enemy in enemyList, and then drops those for
 * which ReceiveDamage returned true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DartsTrapBehaviour : TrapBehaviour {

    public AudioPlayer audioPlayer;
    private ParticleSystem darts;

    #region Unity Methods

    void Awake()
    {
        base.Awake();
        darts = GetComponentInChildren<ParticleSystem>();
    }

	// Use this for initialization
	void Start () 
    {
        base.Start();
        audioPlayer.PlayAudio(0, false);
	}
	
	// Update is called once per frame
	void Update () 
    {
        base.Update();

        if (CheckTrigger())
        {
            currentCooldown = cooldown;
            Invoke("DartsTrap", 0.5f);
        }
	}

    #endregion

    public void DartsTrap()
    {
        audioPlayer.PlayAudio(1, false);
        darts.Play();

        ArrayList destroyList = new ArrayList();

        // The loop runs over a snapshot array, and removals wait for the second loop, so enemyList
        // is never changed while it is being enumerated.
        Enemy[] copyList = new Enemy[enemyList.Count];
        enemyList.CopyTo(copyList);

        foreach (Enemy enemy in copyList)
        {
            if (enemy == null)
                continue;

            if (enemy.dead)
                continue;

            if (enemy.IsImmuneToTrap(trapId))
                continue;

            if (enemy.ReceiveDamage(damage, 0, myTransform.position, false))
            {
                destroyList.Add(enemy);
            }
        }

        foreach (Enemy eni in destroyList)
        {
            enemyList.Remove(eni);
        }
    }
}
