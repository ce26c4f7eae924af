/*
 * 0.5 s after a trigger, the turbine effect starts and each living, non-immune enemy in the
 * trigger area is damaged and pushed along the trap's forward. The push force shrinks with
 * distance, and enemies for which ReceiveDamage returns true leave enemyList. The Idle animation
 * jumps to speed 20 at the trigger and eases back to 1 after the blast.
 */
using UnityEngine;
using System.Collections;

public class TurbineTrapBehaviour : TrapBehaviour
{
    public AudioPlayer audioPlayer;

    /// <summary>
    /// Power of the turbine.
    /// </summary>
    public int turbineForce;
  

    TurbineFxTrigger fx;

    private Vector3 direction;
    private bool breaking;

    
    private void Awake()
    {
        base.Awake();

        fx = this.gameObject.GetComponent<TurbineFxTrigger>();
    }

    private void Start()
    {
        base.Start();

        audioPlayer.PlayAudio(0, false);

        direction = myTransform.forward;
    }

    // Update is called once per frame
    private void Update()
    {
        base.Update();

        if (CheckTrigger())
        {
            currentCooldown = cooldown;

            animationControl["Idle"].speed = 20;

            audioPlayer.PlayAudio(1, false);

            Invoke("TurbineTrap", 0.5f);
        }

        if (breaking)
        {
            // At 5 per second the speed takes about 3.8 s to fall from 20 to 1.
            animationControl["Idle"].speed = Mathf.MoveTowards(animationControl["Idle"].speed, 1, 5 * Time.deltaTime);

            if (animationControl["Idle"].speed <= 1)
            {
                breaking = false;
            }
        }
    }

    public void TurbineTrap()
    {
        fx.StartFx();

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
			
			// Example: triggerRange 4 and distance 1 give a falloff of 0.75; with turbineForce 200
			// the force is 175 + 150 = 325.
			float falloff = 1 - (Vector3.Distance(myTransform.position, enemy.transform.position) / triggerRange);
			
			if (enemy.ReceiveDamage(damage, 175 + Mathf.RoundToInt(turbineForce * falloff), direction, true))
            {
                _listRemove.Add(enemy);
            }
        }

        foreach (Enemy e in _listRemove)
        {
            enemyList.Remove(e);
        }

        breaking = true;
    }
}
