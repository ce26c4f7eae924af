/*
 * Suicide enemy that chases under the same rules as the other enemies. Once the path to its target
 * is shorter than attackRadius, it explodes instead of swinging: it spawns explosion and blood
 * effects, hides its goblin child, damages the target, knocks down a Player for 2 and kills
 * itself. Setting stunned before KillUnit makes later ChaseTarget calls return at once, so the
 * blast happens only once.
 */
using UnityEngine;
using System.Collections;
using System;

public class EnemyKamikaze : Enemy
{
    public GameObject goblinPrefab;
    public GameObject explosionPrefab;

    /////////////////////////////////
    //// MonoBehaviour Methods ////
    /////////////////////////////////
    public override void Init(string enemyId, System.Collections.Generic.List<Transform> targets, UnitEventDelegate callback, TextAsset aMonstersXml)
    {
        base.Init(enemyId, targets, callback, aMonstersXml);
        // Replaces any Inspector value of goblinPrefab with the child named GoblinKamikaze, which
        // the explosion hides; Init fails if that child is missing.
        goblinPrefab = myTransform.FindChild("GoblinKamikaze").gameObject;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        ChaseTarget();
    }

    public override void Attack()
    {
        base.Attack();
        if(UnityEngine.Random.Range(0, 2) == 0)
        {
            audioPlayer.PlayAudio(0);
        }
        else
        {
            audioPlayer.PlayAudio(1);
        }
    }

    public override void KnockDown(int knockTime)
    {
        base.KnockDown(knockTime);
        this.StartCoroutine(KnockDownRoutine(knockTime));
    }

    IEnumerator KnockDownRoutine(int knockTime)
    {
        AllowAction = false;
        AnimateKnocked(true);
        yield return new WaitForSeconds(knockTime);
        // The routine continues only if stunned was cleared during the wait, so an exploded
        // kamikaze never stands up.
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
            // chasePlayer starts a chase at any distance; otherwise the path must be under
            // chaseThreshold, the target alive and the player not ignored.
            if (((distanceToTarget < chaseThreshold) && currentTarget.IsAlive && !ignorePlayer) || chasePlayer)
            {
                chasing = true;
            }
        }
        else if ((distanceToTarget > chaseThreshold && !chasePlayer) || (!currentTarget.IsAlive || (ignorePlayer && !chasePlayer)))
        {
            chasing = false;
            // Giving up here also clears attacking.
            attacking = false;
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
                Instantiate(explosionPrefab, myTransform.position, myTransform.rotation);
                Instantiate(fxBlood_Death, myTransform.position, myTransform.rotation);
                goblinPrefab.SetActive(false);
                // Damage goes through OnAttacked directly, bypassing Attack and its angle check,
                // so the blast hits whatever way the kamikaze faces.
                currentTarget.OnAttacked(gameObject, attack);
                Player player = currentTarget.GetComponent<Player>();
                if(player != null){
                    // Only targets with a Player component are knocked down, with 2 passed as the
                    // knock time.
                    player.KnockDown(2);
                }
                stunned = true;
                KillUnit();
            }
            else
            {
                Vector3 targetDir = currentTarget.myTransform.position - myTransform.position;
                RotateTowards(targetDir, turnSpeed);
            }
        }
        else
        {
            // Outside attackRadius it resets the attack state and closes in, stopping attackRadius
            // short of the target.
            attacking = false;
            AnimateAttack(false);
            if (allowMove)
            {
                movAgent.MoveTo(currentTarget.myTransform.position, attackRadius, true);
            }
        }
    }

}
