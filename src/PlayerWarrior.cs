/*
 * A melee hero built on Player, with a cone-shaped basic attack, an aimed charge and a timed
 * frenzy. Attack sets the animator's "Attack" flag, and animation events routed through
 * OnAnimationEvent call DoAttack, which hits live enemies in enemyTargets inside cleaveAngle.
 * Skill1 first shows an aiming arrow and locks movement. OnClickDirection turns the hero while the
 * button is pressed, and on release removes the arrow and calls StartSkill1, which keeps charging
 * on until animation event 4. Skill2 runs BattleFrenzy, during which FixedUpdate deals stacked
 * damage. OnEnemyEnter and OnEnemyLeave keep enemyTargets in step with the trigger area.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Warrior.
/// Player character
/// </summary>
public class PlayerWarrior : Player
{
	/// <summary>
	/// Prefab instantiated as the aiming arrow and parented to the hero while the charge is being
	/// aimed.
	/// </summary>
	public GameObject fxSkill1Arrow;
    /// <summary>
    /// Compared with the unsigned angle from forward, so 60 covers a cone 120° wide in total.
    /// </summary>
    public float cleaveAngle = 60f;
    /// <summary>
    /// Used only during the frenzy, for the zero-damage follow-up hit.
    /// </summary>
    public int knockdownForce = 150;

    public int chargeStartRange;
    bool charging = false;
    bool preparingForCharge = false;
    protected bool onFrenzy = false;
    /// <summary>
    /// Frenzy damage carried between physics steps and spent in units of 3.
    /// </summary>
    float stackingDmg = 0f;

	GameObject currentFxArrow;
	/// <summary>
	/// Derived from skill1's range, e.g. range 15 with chargeStartRange 5 gives (15 − 5) × 0.2 = 2,
	/// and is fed to the animator as "ChargeCtrl".
	/// </summary>
	float chargeRangeAmp;
	/// <summary>
	/// Knockdown time for enemies that enter range during the charge. The first impact in
	/// StartSkill1 uses a fixed 2 instead.
	/// </summary>
	int chargeKnockdownTime;
    
	protected override void Start ()
	{
		base.Start();

		// fxTrigger gets the same duration that BattleFrenzy waits for.
		fxTrigger.frenzyTime = skill2.GetDuration();
		chargeRangeAmp = (skill1.GetRange() - chargeStartRange) * 0.2f;
		chargeKnockdownTime = skill1.GetEffectValue();
	}
	
	protected override void Update ()
	{
		base.Update();
	}
	
	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		if(onFrenzy)
		{
            // Iterates a copy so that OnEnemyLeave or RemoveEnemyFromTargets removing entries
            // during the loop cannot break the enumeration of enemyTargets.
            ArrayList auxEnemyTargets = enemyTargets.Clone() as ArrayList;
            // For example, at 50 damage per second and 0.02 s steps this adds 1 each step, so
            // every third step each live enemy takes 3.
            stackingDmg += skill2.GetDamage() * Time.fixedDeltaTime;
            foreach(Enemy enemy in auxEnemyTargets)
            {
                if(enemy == null)
                    continue;
                if(enemy.dead)
                    continue;

                if(stackingDmg >= 3f)
                {
                    if(enemy.ReceiveDamage(Mathf.RoundToInt(stackingDmg)))
                    {
                        // The zero-damage call carries only knockdownForce and the hero's
                        // position, and is made only when the damaging call returned true.
                        enemy.ReceiveDamage(0, knockdownForce, myTransform.position);
                    }
                }
            }

            // 3 is subtracted once per step, however many enemies were hit, and the stack keeps
            // building even with no enemies around.
            if(stackingDmg >= 3f)
                stackingDmg -= 3f;
		}

		// While a skill animates, the hero neither chases nor turns toward the target.
		if(currentTarget != null && !animatingSkill)
		{
            if(currentTarget.dead)
            {
                // A dead target is dropped here and not replaced; a new one comes from a click or
                // from being attacked.
                currentTarget = null;
            }
            
            else
            {
                float targetDist = (currentTarget.transform.position - myTransform.position).magnitude;

                // Follow target
                if(targetDist > attackRadius)
                {
                    // Still out of reach, the hero moves toward the target through movAgent and
                    // skips turning this step.
                    movAgent.MoveTo(currentTarget.transform.position, attackRadius);
                    return;
                }
                
                Vector3 dir = currentTarget.transform.position - myTransform.position;
                // In reach, the hero turns toward the target a bit each step; RotateTowards scales
                // by fixedDeltaTime, which fits this physics callback.
                RotateTowards(dir, turnSpeed);
            }
		}
	}

	/// <summary>
	/// Attack 
	/// </summary>
	public override void Attack()
	{
		// The base raises event code 1 even when allowAttack is false and no swing starts.
		base.Attack();
        if(allowAttack)
            AnimateAttack(true);
	}

    private void DoAttack()
    {
        // DoAttack runs from animation event 1, so damage lands at the swing's chosen frame, not
        // when Attack is called.
        ArrayList enemiesOnCleave = GetEnemiesOnCleave();
        // The hit sound plays only when at least one enemy is caught.
        if(enemiesOnCleave.Count > 0)
            audioPlayerFx.PlayAudio(0);
        
        foreach(Enemy target in enemiesOnCleave)
        {
            // A basic hit deals the attack value with zero force.
            target.ReceiveDamage(attack, 0, myTransform.position);
        }
    }

    /// <summary>
    /// Distance is not checked here; range comes from enemyTargets, which only holds enemies inside
    /// the trigger sphere whose radius Init sets to attackRadius.
    /// </summary>
    public ArrayList GetEnemiesOnCleave()
    {
        ArrayList targets = new ArrayList();
        foreach(Enemy enemy in enemyTargets)
        {
            if(enemy == null)
                continue;
            if(enemy.dead)
                continue;

            if(IsOnPlayerFront(enemy))
                targets.Add(enemy);
        }

        return targets;
    }
    
    public bool IsOnPlayerFront(Enemy target)
    {
        Vector3 directionToTarget = target.transform.position - this.myTransform.position;

        // The angle is rounded before the strict test, so 59.6° becomes 60 and falls outside a 60°
        // cleave.
        float angle = Mathf.Round(Vector3.Angle(directionToTarget, myTransform.forward));
        if(angle < cleaveAngle)
        {
            return true;
        }

        return false;
    }
    
    public override void OnClickDirection(Vector3 direction, string state)
    {
        base.OnClickDirection(direction, state);
        
        switch(state)
        {
            case "press":
                // Turning by press happens only while the aiming arrow exists. LookAt treats
                // direction as a point, and zeroing x and z keeps only the yaw.
                if(currentFxArrow != null)
                {
                    myTransform.LookAt(direction);
                    Vector3 euler = myTransform.rotation.eulerAngles;
                    euler.z = 0;
                    euler.x = 0;
                    myTransform.rotation = Quaternion.Euler(euler);
                }
            break;
            
            case "release":
                // If skill activation pressed
                if(currentFxArrow != null)
                {
                    // Release calls Skill1, which sees preparingForCharge and removes the arrow,
                    // and then fires the charge, which keeps the hero from moving until it ends.
                    Skill1();
                    StartSkill1();
                }
            break;
        }
    }
    
    public override bool AllowSkill1()
    {
        if(!skill1Unlocked)            return false;
        if(cdSkill1 > 0f)              return false; // Still on cooldown
        // Equal mana passes, so a 30 MP cost with exactly 30 MP is allowed.
        if(skill1.GetMPcost() > charHealth.ManaPoints)    return false; // Not enough mana
        if(!allowAttack)               return false;
        if(animatingSkill)             return false;
        return true;
    }

    public override bool AllowSkill2()
    {
        if(!skill2Unlocked)            return false;
        if(cdSkill2 > 0f)              return false; // Still on cooldown
        if(skill2.GetMPcost() > charHealth.ManaPoints)    return false; // Not enough mana
        if(!allowAttack)               return false;
        if(animatingSkill)             return false;
        return true;
    }
    
    /// <summary>
    /// Skill #1 - Charge. Activate preload
    /// </summary>
    public override void Skill1()
    {
        // Skill1 toggles. The first call checks AllowSkill1 and shows the arrow; the second call
        // cancels it. Cost and cooldown are not charged at either step.
        if(!preparingForCharge)
        {
            if(!AllowSkill1())
                return;

            preparingForCharge = true;
            // This writes the field, not the AllowMove property, so any movement already under way
            // is not stopped here.
            allowMove = false;
            currentFxArrow = Instantiate(fxSkill1Arrow) as GameObject;
            Transform trans = currentFxArrow.transform;
            trans.parent = myTransform;
            trans.localPosition = Vector3.zero;
            trans.localScale = new Vector3(trans.localScale.x, trans.localScale.y, trans.localScale.z);
            
            // Zeroing the local yaw lines the arrow up with the hero's forward.
            Vector3 euler = trans.localRotation.eulerAngles;
            euler.y = 0;
            trans.localRotation = Quaternion.Euler(euler);        
        }
        
        else
        {
            preparingForCharge = false;
            // On the release path StartSkill1 sets allowMove false again right after this.
            allowMove = true;
            Destroy(currentFxArrow);
        }
    }
    
    /// <summary>
    /// Skill #1 callback (2nd call)
    /// </summary>
    public void StartSkill1()
    {
        // StartSkill1 does not recheck AllowSkill1; it relies on the check made when the arrow
        // appeared.
        audioPlayerVoice.PlayAudio(2);
        audioPlayerFx.PlayAudio(1);

		animatingSkill = true;
        cdSkill1 = skill1.GetCooldown();
        charHealth.ManaPoints -= skill1.GetMPcost();

        allowAttack = false;
        allowMove = false;

        // Initial impact
        ArrayList auxEnemyTargets = enemyTargets.Clone() as ArrayList;
        // Enemies already in range take skill damage and a 2 s knockdown at once; the copy guards
        // against removals during the loop.
        foreach(Enemy enemy in auxEnemyTargets)
        {
            if(enemy == null)
                continue;
            if(enemy.dead)
                continue;

            enemy.ReceiveDamage(skill1.GetDamage());
            enemy.KnockDown(2);
        }

		// charging stays true until animation event 4 calls OnSkill1Finish, and until then
		// OnEnemyEnter also hits enemies that enter range.
		charging = true;
		AnimateSkill1();

        if(onTriggerEvent != null)
            onTriggerEvent(myGameObject, 4); // 4: Skill 1
    }

    /// <summary>
    /// Skill #2 - Battle Rage. FRENZY
    /// </summary>
    public override void Skill2()
    {
        if(!AllowSkill2())
            return;

        audioPlayerVoice.PlayAudio(3);
		cdSkill2 = skill2.GetCooldown();
		// animatingSkill blocks the walk, run, idle and attack animations, target following and
		// both Allow checks until BattleFrenzy clears it.
		animatingSkill = true;

        charHealth.ManaPoints -= skill2.GetMPcost();
        allowAttack = false;
        // Only attacking is locked during the frenzy; moving stays allowed.
        StartCoroutine("BattleFrenzy");

        if(onTriggerEvent != null)
            onTriggerEvent(myGameObject, 5); // 5: Skill 2
    }


    IEnumerator BattleFrenzy()
    {
        AnimateSkill2(true);
        
        // The nav agent stops steering the hero's rotation for the length of the frenzy.
        movAgent.NavAgentRotation = false;

        onFrenzy = true;

        // Check unique effects
        if(skill2.GetUniqueEffect() == "invulnerability")
        {
            // Invulnerability applies only when skill2's unique effect is exactly
            // "invulnerability".
            charHealth.invulnerable = true;
        }

        // Handle skill duration and call off
        float duration = skill2.GetDuration();
        yield return new WaitForSeconds(duration);

        // End skill
        charHealth.invulnerable = false;
        onFrenzy = false;
        allowAttack = true;
		animatingSkill = false;
        AnimateSkill2(false);

        movAgent.NavAgentRotation = true;
    }
    
    #region EVENTS OVERRIDES

    /// <summary>
    /// Raises the enemy enter event.
    /// </summary>
    /// <param name="enemy">Enemy.</param>
    protected override void OnEnemyEnter(Enemy enemy)
    {
        base.OnEnemyEnter(enemy);

        // ArrayList keeps duplicates and Remove drops only the first match, so each enter has to
        // be paired with one leave.
        enemyTargets.Add(enemy);

		if(charging)
		{
			// While charging, enemies entering range take skill1 damage and chargeKnockdownTime of
			// knockdown.
			enemy.ReceiveDamage(skill1.GetDamage());
			enemy.KnockDown(chargeKnockdownTime);
		}
    }

    /// <summary>
    /// Raises the enemy leave event.
    /// </summary>
    /// <param name="enemy">Enemy.</param>
    protected override void OnEnemyLeave(Enemy enemy)
    {
        base.OnEnemyLeave(enemy);
        
        enemyTargets.Remove(enemy);
    }
    
    /// <summary>
    /// Raises the start movement event.
    /// </summary>
    protected override void OnStartMovement()
    {
        base.OnStartMovement();
        // AnimateRun does nothing while a skill animates, but the action still becomes Moving.
        AnimateRun();
        currentAction = Action.Moving;
    }
    
    /// <summary>
    /// Raises the finish movement event.
    /// </summary>
    protected override void OnFinishMovement()
    {
        // The base moves the ground marker out of view before the hero goes idle.
        base.OnFinishMovement();
        AnimateIdle();
        currentAction = Action.Idle;
    }
    
    /// <summary>
    /// Raises the attacked event.
    /// </summary>
    /// <param name="target">Target.</param>
    public override void OnAttacked(Enemy target, int dmg)
    {
        base.OnAttacked(target, dmg);
        
        // The attacker becomes the target only if there is none yet, the hero is idle and no skill
        // plays; target is null when the attacker has no Enemy component.
        if(currentTarget == null)
        {
            if(currentAction == Action.Idle && !animatingSkill)
            {
                currentTarget = target;

                if(currentTarget != null && !stunned)
                {
                    // A stunned hero takes the target but does not face it.
                    myTransform.LookAt(currentTarget.transform.position);
                }
            }
        }
    }
    
    /// <summary>
    /// Raises the click on enemy event.
    /// </summary>
    /// <param name="enemyTarget">Enemy target.</param>
    public override void OnClickOnEnemy(Enemy enemyTarget)
    {
        base.OnClickOnEnemy(enemyTarget);

        // Clicks are ignored while a charge, a frenzy, a knockdown or death has cleared
        // allowAttack.
        if(!allowAttack)
            return;
        
        currentTarget = enemyTarget;
        // Unlike the press handler, this LookAt keeps any pitch toward the target.
        myTransform.LookAt(enemyTarget.transform.position);
    }

    
    /// <summary>
    /// Removes the enemy from targets list.
    /// </summary>
    /// <param name="target">Target.</param>
    public override void RemoveEnemyFromTargets(Enemy target)
    {
        base.RemoveEnemyFromTargets(target);
    }

    /// <summary>
    /// Raises the animation event.
    /// </summary>
    /// <param name="eventCode">Event code.</param>
    public override void OnAnimationEvent(int eventCode)
    {
        // For code 1 the base first raises event code 2, then DoAttack runs.
        base.OnAnimationEvent(eventCode);

        switch(eventCode)
        {
            case 1: // Do attack
                DoAttack();
            break;
            
            case 2: // Hit
                // Random.Range with int bounds excludes the upper bound, so each voice clip has a
                // one-in-two chance.
                AnimateAttack(false);

                if(Random.Range(0,2) == 0)
                    audioPlayerVoice.PlayAudio(0);
                else
                    audioPlayerVoice.PlayAudio(1);
            break;

            case 3: // Skill 1 start
                // Events 3 and 4 bracket the charge; event 4 is the only place that clears
                // charging.
                OnSkill1Start();
                break;

            case 4: // Skill 1 finish
                OnSkill1Finish();
                break;
            
            case 5: // Skill 2 start
            break;
        }
    }

    /// <summary>
    /// Raises the death event.
    /// </summary>
    public override void OnDeath()
    {
        // The base raises event code 6, sets stunned, reports the death to the game and disables
        // the collider.
        base.OnDeath();
        audioPlayerVoice.PlayAudio(4);

        allowMove = false;
        allowAttack = false;
        currentTarget = null;
        
        AnimateKnocked(true);
    }

    private void OnSkill1Start()
    {
        // Clearing "IsCharge" keeps the animator from starting the charge again, and stopping the
        // agent ends any leftover path.
        anim.SetBool("IsCharge", false);
        movAgent.StopMovement();
    }

    private void OnSkill1Finish()
    {
        // Undoes the locks set in StartSkill1 and ends the window in which entering enemies get
        // hit.
        allowMove = true;
        allowAttack = true;
		charging = false;
		animatingSkill = false;
    }

    #endregion

    public override void Respawn()
    {
        // base.Respawn returns early when game.playerDead is false, but the steps below run either
        // way.
        base.Respawn();
        AnimateIdle();
        game.camMove.Follow(true);
        charHealth.Reset();
        allowMove = true;
        allowAttack = true;
        fxTrigger.OnKnockedExit();
        AnimateKnocked(false);
    }

    public override void AnimateAttack(bool doAttack)
    {
        base.AnimateAttack(doAttack);
        
        // While a skill animates, even AnimateAttack(false) from event 2 is skipped.
        if(animatingSkill)
            return;

        if(increaseAtkSpeed)
            anim.SetFloat("AttackSpeed", 1f);
        anim.SetBool("Attack", doAttack);
    }
    
    public void AnimateSkill1()
    {
        anim.SetBool("Attack", false);
        anim.SetFloat("Speed", 0);

        // A longer charge range gives a larger "ChargeCtrl" value.
        anim.SetFloat("ChargeCtrl", chargeRangeAmp);
        anim.SetBool("IsCharge", true);
    }
    
    public void AnimateSkill2(bool doActive)
    {
        anim.SetFloat("Speed", 0);
        anim.SetBool("Attack", false);
        anim.SetBool("IsFrenzy", doActive);
    }
}
