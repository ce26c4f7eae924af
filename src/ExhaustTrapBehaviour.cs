/*
 * After a trigger the trap blows for duration seconds. During the first half, TurbineTrap pushes
 * listed enemies along -forward. Any enemy entering the second trigger area while the blow runs is
 * parked at waitingRoom with gravity off and damaged. When the time runs out, each surviving
 * parked enemy is put back at the trap and pushed forward with airForce, and a death effect spawns
 * if a parked enemy died. The Trigger animation idles at speed 0.02, jumps to 1 on trigger and
 * eases back afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExhaustTrapBehaviour : TrapBehaviour
{
    public AudioPlayer audioPlayer;

    /// <summary>
    /// Air force power of the trap.
    /// </summary>
    public int airForce;

    public ParticleSystem fxBlood;
    public GameObject fxBloodDeath;

    private ExhaustFxTrigger fx;

    private Vector3 direction;
    /// <summary>
    /// Enemies parked at waitingRoom until the blow ends; TurbineTrap skips anyone in here.
    /// </summary>
    private ArrayList enemiesInRange = new ArrayList();

    private Vector3 waitingRoom = new Vector3(-999, -999, -999);
    private float airDuration;
    private bool isWorking;

    private float stackingDmg;
    private bool breaking;
    private bool wasADeath;

    private void Awake()
    {
        base.Awake();

        fx = this.gameObject.GetComponent<ExhaustFxTrigger>();
        animationControl["Trigger"].speed = 0.02f;
        animationControl.Play("Trigger");
    }

    private void Start()
    {
        base.Start();

        // airForce is overwritten from the XML effectValue, rounded, so a value set in the
        // inspector does not survive Start.
        airForce = Mathf.RoundToInt(effectValue);
        audioPlayer.PlayAudio(0, false);

        // The push uses this backward direction and the final release uses its negation, the
        // trap's forward.
        direction = -myTransform.forward;

        Transform trigger2 = myTransform.FindChild("TriggerArea2");
        TriggerArea triggerArea2 = trigger2.GetComponentInChildren<TriggerArea>();

        if (triggerArea2 != null)
            triggerArea2.Init(OnTriggerEvent2, "Enemy");  
    }

    // Update is called once per frame
    private void Update()
    {
        base.Update();

        if (CheckTrigger())
        {
            currentCooldown = cooldown;

            animationControl["Trigger"].speed = 1;

            audioPlayer.PlayAudio(1, false);

            // TurnOn starts the blow 0.5 s later; currentCooldown was set first, so CheckTrigger
            // cannot fire again meanwhile.
            Invoke("TurnOn", 0.5f);
        }

        if (breaking)
        {
            // MoveTowards lowers the speed by 1 per second, so going from 1 back to 0.02 takes
            // about 0.98 s.
            animationControl["Trigger"].speed = Mathf.MoveTowards(animationControl["Trigger"].speed, 0.02f, Time.deltaTime);

            if (animationControl["Trigger"].speed <= 0.02f)
            {
                breaking = false;
            }
        }
    }

    public void TurnOn()
    {
        isWorking = true;

        airDuration = duration;
    }

    private void FixedUpdate()
    {
        if (isWorking)
        {
            fx.StartFx();

            // Example: duration 4 gives a push during the first 2 s of the 4 s blow, counted in
            // fixed steps.
            if (airDuration > duration / 2)
            {
                TurbineTrap();
            }

            airDuration -= Time.fixedDeltaTime;

            if (airDuration <= 0)
            {
                fx.StopFx();
                breaking = true;
                isWorking = false;

                // Null and dead entries are skipped; each other parked enemy gets gravity back at
                // the trap position before its push.
                foreach (Enemy enemy in enemiesInRange)
                {
                    if(enemy == null)
                        continue;

                    if (enemy.dead)
                        continue;

                    enemy.transform.position = myTransform.position;
                    enemy.rigidbody.useGravity = true;

                    enemy.ReceiveDamage(0, airForce, -direction, true);
                }

                enemiesInRange.Clear();
                airDuration = 0;

                fxBlood.Stop();

                if (wasADeath)
                {
                    wasADeath = false;
                    Instantiate(fxBloodDeath, myTransform.position, myTransform.rotation);
                }
            }
        }
    }

    public void TurbineTrap()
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

            // Enemies already parked are not pushed again.
            if (enemiesInRange.Contains(enemy))
                continue;

            // A true result removes the enemy from enemyList after the loop, which runs over a
            // copy so the list is not changed while it is enumerated.
            if(enemy.ReceiveDamage(0, airForce, direction, true))
            {
                _listRemove.Add(enemy);
            }
        }

        foreach (Enemy e in _listRemove)
        {
            enemyList.Remove(e);
        }
    }

    public void OnTriggerEvent2(Collider other, bool eventCode)
    {
        const bool TRIGGER_ENTER = true;

        Enemy enemy = other.GetComponent<Enemy>();

        if (enemy == null)
            return;

        if (enemy.dead)
            return;

        switch (eventCode)
        {
            case TRIGGER_ENTER:

                // Enter events outside the blow are ignored, and exit events match no case.
                if (isWorking)
                {
                    enemy.GetComponent<ThrowableObj>().FinishPush();

                    enemy.AllowAction = false;
                    enemy.rigidbody.useGravity = false;
                    enemy.transform.position = waitingRoom;

                    // A false result keeps the enemy for the release; a true result is treated as
                    // a death and only sets wasADeath.
                    if (!enemy.ReceiveDamage(damage, 0, Vector3.zero, false))
                    {
                        enemiesInRange.Add(enemy);
                    }
                    else
                    {
                        wasADeath = true;
                    }

                    if (!fxBlood.isPlaying)
                    {
                        fxBlood.Play();
                    }
                }

                break;
        }
    }
}
