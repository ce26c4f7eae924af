/*
 * Melee enemy that picks the highest-threat target in its trigger area each FixedUpdate and steps
 * through chase, give-up, attack and approach states. A swing starts only when the target is
 * within a third of attackAngle. The animation's attack event then runs Attack, which applies base
 * damage, plays a sound and effect, and clears attacking so that a new swing can start. KnockDown
 * runs a timed coroutine that ends at the nearest goal point.
 */
using UnityEngine;
using System.Collections;

public class EnemyGiant : Enemy
{
    public GameObject fxAttack;
    
    /////////////////////////////////
    //// MonoBehaviour Methods ////
    /////////////////////////////////
    public override void Init(string enemyId, System.Collections.Generic.List<Transform> targets, UnitEventDelegate callback, TextAsset aMonstersXml)
    {
        base.Init(enemyId, targets, callback, aMonstersXml);
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        ChaseTarget();
    }

    public override void Attack()
    {
        base.Attack();
        // Random.Range(0, 2) picks attack sound 0 or 1 with equal odds.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            audioPlayer.PlayAudio(0);
        }
        else
        {
            audioPlayer.PlayAudio(1);
        }
        Instantiate(fxAttack, myTransform.position, myTransform.rotation);
        this.attacking = false;
        AnimateAttack(false);
    }

    public override void KnockDown(int knockTime) {
        base.KnockDown(knockTime);
        this.StartCoroutine (KnockDownRoutine (knockTime));
    }

    IEnumerator KnockDownRoutine(int knockTime) {
        AllowAction = false;
        AnimateKnocked(true);
        yield return new WaitForSeconds (knockTime);
        // AllowAction(false) also sets stunned, so the steps after the wait run only if stunned
        // was cleared meanwhile, for example by AllowAction(true) when OnThrowEvent reports a
        // landing.
        if (stunned) { yield break; }
        AnimateKnocked(false);
        AllowAction = true;
        movAgent.MoveTo(GetClosestGoalPoint().position, 0f, true);
    }

    /// <summary>
    /// Method used to kill enemy unit
    /// </summary>
    public override void KillUnit()
    {
        base.KillUnit();
    }

    /////////////////////////////////
    //// Class Methods    ////
    /////////////////////////////////
    private void ChaseTarget()
    {
        if (stunned)
        {
            return;
        }
        currentTarget = GetTarget();

        if (currentTarget == null)
        {
            return;
        }

        distanceToTarget = CalculatePathLength(currentTarget.myTransform.position);

        if (!chasing)
        {
            // A chase starts when the path is shorter than chaseThreshold, the target is alive and
            // the player is not ignored; chasePlayer starts one at any distance. With threshold
            // 10, a path of 8 starts a chase.
            if (((distanceToTarget < chaseThreshold) && currentTarget.IsAlive && !ignorePlayer) || chasePlayer)
            {
                chasing = true;
            }
        }
        else if ((distanceToTarget > chaseThreshold && !chasePlayer) || (!currentTarget.IsAlive || (ignorePlayer && !chasePlayer)))
        {
            // Gives up when the target is beyond chaseThreshold (without chasePlayer), dead, or
            // ignored without chasePlayer, and then heads for the nearest goal point.
            chasing = false;
            AnimateIdle();
            movAgent.StopMovement();
            if (allowMove)
            {
                movAgent.MoveTo(GetClosestGoalPoint().position, 0f, true);
            }
        }
        else if (distanceToTarget < attackRadius)
        {
            if (!attacking)
            {
                // A third of attackAngle is required, so 45 becomes 15 degrees; otherwise the
                // giant turns in place toward the target.
                if (IsOnEnemyFront(currentTarget.transform, attackAngle / 3.0f))
                {
                    attacking = true;
                    movAgent.StopMovement();
                    movAgent.NavAgentRotation = false;
                    AnimateAttack();
                }
                else
                {
                    Vector3 targetDir = currentTarget.myTransform.position - myTransform.position;
                    RotateTowards(targetDir, turnSpeed);
                }
            }
        }
        else
        {
            // attacking stays true until Attack clears it, so the giant holds its position while a
            // swing plays.
            if (!attacking)
            {
                if (allowMove)
                {
                    movAgent.MoveTo(currentTarget.myTransform.position, attackRadius, true);
                }
            }
        }
    }

}
