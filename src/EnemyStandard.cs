/*
 * Melee enemy using the shared chase rules. It walks to within attackRadius, then stops, plays the
 * attack animation and keeps turning toward the target each step, and drops the attack as soon as
 * the target leaves that radius. Damage is applied when the animation event calls Attack.
 */
using UnityEngine;
using System.Collections;

public class EnemyStandard : Enemy {

	/////////////////////////////////
	//// MonoBehaviour Methods ////
	/////////////////////////////////
	public override void Init (string enemyId, System.Collections.Generic.List<Transform> targets, UnitEventDelegate callback, TextAsset aMonstersXml)
    {
        base.Init(enemyId, targets, callback, aMonstersXml);
	}

	protected override void FixedUpdate () {
        base.FixedUpdate();
        ChaseTarget();
	}

	public override void Attack () {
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

	public override void KnockDown(int knockTime) {
        base.KnockDown(knockTime);
        // Ignored while already stunned, so a knocked-down or dead enemy does not start a second
        // routine.
        if (stunned) { return; }
        this.StartCoroutine (KnockDownRoutine (knockTime));
	}

	IEnumerator KnockDownRoutine(int knockTime) {
        AllowAction = false;
        AnimateKnocked(true);
		yield return new WaitForSeconds (knockTime);
        AnimateKnocked(false);
        // After the knock time it plays the stand-up and waits one more second before regaining
        // action, then walks back to the nearest goal point.
        yield return new WaitForSeconds(1.0f);
        AllowAction = true;
        movAgent.MoveTo(GetClosestGoalPoint().position, 0f, true);
	}

    /// <summary>
    /// Method used to kill enemy unit
    /// </summary>
	public override void KillUnit () {
        base.KillUnit();
	}

	/////////////////////////////////
	//// Class Methods    ////
	/////////////////////////////////
	private void ChaseTarget (){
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
                movAgent.StopMovement();
                movAgent.NavAgentRotation = false;
                AnimateAttack();
                attacking = true;
            }
            // Turning runs every step inside attackRadius, even mid-swing, so Attack's angle check
            // sees the updated facing.
            Vector3 targetDir = currentTarget.myTransform.position - myTransform.position;
            RotateTowards(targetDir, turnSpeed);
        }
        else
        {
            // Leaving the radius cancels the swing, and moving resumes, stopping attackRadius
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
