/*
 * Base enemy logic. Awake caches components and registers callbacks with MovAgent, ThrowableObj
 * and AnimationTrigger, and Init must follow to pick a starting goal point, load stats from the
 * monsters XML and set the chase radius and behaviour flags. Each FixedUpdate refreshes the flags
 * for behaviours 4 and 5, feeds the Animator speed and updates the HP bar, while subclasses decide
 * chasing and attacking from the shared chasing, attacking and stunned flags. ReceiveDamage
 * applies hits and calls KillUnit on lethal damage, which reports KILL to the owner callback;
 * KillThisEnemy later deactivates the object and ResetEnemy restores its state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Event codes sent to the owner: EnemyEvent.KILL when the unit is killed, EnemyEvent.SPAWN when
    /// it takes damage and has no floating HP bar yet.
    /// </summary>
    public delegate void UnitEventDelegate(Enemy unit, int eventCode);

    ////////////////////
    //// Variables /////
    ////////////////////
    public bool allowMove = true;
    public bool allowAttack = true;

    public float turnSpeed = 10f;
    public float attackAngle = 45.0f;

    public bool configured;
    public bool dead;
    public bool isOnAir;
    public AudioPlayer audioPlayer;

    /// <summary>
    /// Trap ids this enemy ignores, filled from the optional fifteenth XML value and checked by
    /// IsImmuneToTrap.
    /// </summary>
    protected List<string> immunityTraps = new List<string>();
    /// <summary>
    /// Traps added through AddTrapOnRange; KillThisEnemy tells each one to drop this enemy, and
    /// ResetEnemy clears the list.
    /// </summary>
    protected List<TrapBehaviour> trapsOnRange = new List<TrapBehaviour>();

    ////////////////////
    //// XML Variables
    ////////////////////
    protected int id = 0;
    protected string unitName;
    protected string description;
    protected int size = 0;
    /// <summary>
    /// Starts at totalHp and drops in ReceiveDamage; HealthPercent divides it by totalHp, so the
    /// XML values must be loaded first.
    /// </summary>
    protected int currentHp;
    protected int totalHp;
    protected int attack;
    protected int range;
    protected float moveSpeed;
    protected float attackRadius;
    protected float physicalArmor;
    protected float magicArmor;
    /// <summary>
    /// Copied into chaseThreshold by Init and used both as the trigger radius and as the path
    /// length at which subclasses start or stop chasing.
    /// </summary>
    protected int chaseRadius;
    protected string behaviour;
    protected int goldValue;
    protected int shieldValue;

    protected int chaseThreshold;
    protected CharacterHealth currentTarget;

    /// <summary>
    /// Path length to the target, written by GetClosestTarget and by subclasses' ChaseTarget;
    /// Attack compares it with attackRadius, so it reflects the last computation, not the present
    /// position.
    /// </summary>
    protected float distanceToTarget;
    protected bool chasing;
    protected bool attacking;
    /// <summary>
    /// Set by AllowAction(false) and KillUnit; subclasses' ChaseTarget returns at once while it is
    /// true.
    /// </summary>
    protected bool stunned;

    // FX
    public GameObject fxBlood_Light;
    public GameObject fxBlood_Medium;
    public GameObject fxBlood_Death;

    // IA behaviour variables
    protected bool checkForBehaviour;
    /// <summary>
    /// chasePlayer forces a chase at any distance; ignorePlayer blocks starting a chase and ends
    /// one unless chasePlayer is also set.
    /// </summary>
    protected bool chasePlayer;
    protected bool ignorePlayer;

    // GUI
    public FloatingBar hpFloatingbar;

    // Private variables
    protected UnitEventDelegate onUnitEvent;
    protected Animation animationControl;
    protected UnityEngine.NavMeshAgent navAgent;
    protected MovAgent movAgent;
    protected Transform myTransform;
    protected GameObject myGameObject;
    protected Animator anim;
    protected ThrowableObj throwableObj;

    public List<Transform> goalPoints = new List<Transform>();
    /// <summary>
    /// Transforms reported by the child TriggerArea, added on enter and removed on leave; Add keeps
    /// duplicates and Remove drops one occurrence.
    /// </summary>
    public ArrayList charsTargets = new ArrayList();
    public float animationFade = 0.1f;

    // static variables
    private static Dictionary<string, int> diceValues;
    private static Dictionary<string, int> passThreshold;


    /////////////////////////////////
    //// MonoBehaviour Methods ////
    /////////////////////////////////
    protected virtual void Awake()
    {
        // MovAgent, ThrowableObj and AnimationTrigger must be on the same object; their Init calls
        // route movement, throw and animation events into OnMovEvent, OnThrowEvent and
        // OnAnimationEvent.
        navAgent = GetComponent<UnityEngine.NavMeshAgent>();
        movAgent = GetComponent<MovAgent>();
        movAgent.Init(OnMovEvent);
        myTransform = transform;
        myGameObject = gameObject;
        anim = GetComponent<Animator>();
        throwableObj = GetComponent<ThrowableObj>();
        throwableObj.Init(OnThrowEvent);

        AnimationTrigger animTrigger = GetComponent<AnimationTrigger>();
        animTrigger.Init(OnAnimationEvent);
    }

    public virtual void Init(string enemyId, List<Transform> targets, UnitEventDelegate callback, TextAsset aMonstersXml)
    {
        goalPoints = targets;
        // goalPoints must not be empty; the integer Random.Range excludes its upper bound, so the
        // index runs from 0 to Count-1.
        int randomSpot = UnityEngine.Random.Range(0, goalPoints.Count);
        TriggerArea trigger = GetComponentInChildren<TriggerArea>();
        // Enter and leave events from the child TriggerArea arrive in OnTriggerEvent and maintain
        // charsTargets.
        trigger.Init(OnTriggerEvent, "Player");
        // The first move is issued before the XML is read; SetMonsterAttributes then sets
        // navAgent.speed, which applies from that point.
        movAgent.MoveTo(goalPoints[randomSpot].position, 0f, true);
        onUnitEvent = callback;
        InitXml(aMonstersXml, enemyId);
        currentHp = totalHp;
        // Must come after InitXml because chaseRadius is read from the XML.
        chaseThreshold = chaseRadius;
        trigger.ChangeRadius(chaseThreshold);

        // Behaviour codes are XML strings: 2 and 4 start out ignoring the player, 3 and 5 start
        // out chasing, and 4 and 5 also switch each FixedUpdate through CheckBehaviour; 1 and
        // unknown codes keep the defaults.
        switch (behaviour)
        {
            case "1":    // default
                break;
            case "2":    // focus armored-defense
                ignorePlayer = true;
                break;
            case "3":
                chasePlayer = true;
                break;
            case "4":
                checkForBehaviour = true;
                ignorePlayer = true;
                break;
            case "5":
                checkForBehaviour = true;
                chasePlayer = true;
                break;

        }
        configured = true;
    }

    private void InitXml(TextAsset aMonstersXml, string idEnemy)
    {
        XMLHandler xmlHandler = new XMLHandler(aMonstersXml);
        // Reads the "monster" entry whose id is idEnemy and applies its values by position, in the
        // order SetMonsterAttributes expects.
        ArrayList attributesValuesList = xmlHandler.GetUnitAttributesFromXml(idEnemy, "monster");
        SetMonsterAttributes(attributesValuesList);
    }

    public void ResetEnemy()
    {
        allowMove = true;
        allowAttack = true;
        isOnAir = false;
        dead = false;
        // Health comes back to the totalHp from the last Init; the XML is not read again.
        currentHp = totalHp;
        distanceToTarget = 0.0f;
        charsTargets.Clear();
        chasing = false;
        attacking = false;
        stunned = false;
        // Both agents are re-enabled because KillUnit turned them off.
        movAgent.enabled = true;
        navAgent.enabled = true;
        trapsOnRange.Clear();

        // -1 is AdjustMoveSpeed's reset value, removing any speed multipliers still applied.
        AdjustMoveSpeed(-1);
        throwableObj.Init(OnThrowEvent);
        AnimateIdle();
        // Like Init, sends the enemy toward a random goal point.
        int randomSpot = UnityEngine.Random.Range(0, goalPoints.Count);
        movAgent.MoveTo(goalPoints[randomSpot].position, 0f, true);
    }

    protected virtual void FixedUpdate()
    {
        if (checkForBehaviour)
        {
            CheckBehaviour();
        }
        // Normalised against the base moveSpeed, not the agent's current speed: velocity 1.5 with
        // moveSpeed 3 gives 0.5, so an agent slowed by AdjustMoveSpeed shows a lower ratio.
        float speedRatio = (this.navAgent.velocity.magnitude / this.moveSpeed);
        anim.SetFloat("Speed", speedRatio);

        // hpFloatingbar is null until assigned from outside; ReceiveDamage raises SPAWN while it
        // is null.
        if (hpFloatingbar != null)
        {
            hpFloatingbar.ChangeAmount(HealthPercent);
        }

    }

    protected virtual void OnAnimatorMove()
    {
        // Keeps the Animator's root position on the NavMesh agent's position.
        anim.rootPosition = navAgent.nextPosition;
    }

    private void CheckBehaviour()
    {
        switch (behaviour)
        {
            case "4":
                // Behaviour 4 chases only a weakened target: it chases while the target's health
                // percent is at or below GameController._lowLifeThreshold, and otherwise ignores
                // the player. A null target counts as not weakened.
                if (currentTarget != null && currentTarget.HealthPercent <= GameController._lowLifeThreshold)
                {
                    chasePlayer = true;
                    ignorePlayer = false;
                }
                else
                {
                    chasePlayer = false;
                    ignorePlayer = true;
                }
                break;
            case "5":
                // Behaviour 5 keys off its own health: it chases while healthy and ignores the
                // player once its HealthPercent falls to the threshold or below.
                if (this.HealthPercent <= GameController._lowLifeThreshold)
                {
                    ignorePlayer = true;
                    chasePlayer = false;
                }
                else
                {
                    ignorePlayer = false;
                    chasePlayer = true;
                }
                break;
        }
    }

    /////////////////////////////////
    //// Class Methods    ////
    /////////////////////////////////
    public virtual void Attack()
    {
        // Runs from the animation event with code 1. It needs a target, the target inside
        // attackAngle and the last measured distanceToTarget within attackRadius; otherwise the
        // swing deals no damage.
        if (currentTarget != null && IsOnEnemyFront(currentTarget.transform, attackAngle) && distanceToTarget <= attackRadius)
        {
            currentTarget.OnAttacked(myGameObject, attack);
        }
    }

    public bool IsOnEnemyFront(Transform target, float targetAngle)
    {
        Vector3 targetDir = target.position - myTransform.position;
        // The angle includes any height difference and is rounded to whole degrees before a strict
        // comparison: with targetAngle 45, 44.4 rounds to 44 and counts, while 44.6 rounds to 45
        // and does not.
        float angle = Mathf.Round(Vector3.Angle(targetDir, myTransform.forward));
        if (angle < targetAngle)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Does nothing here; the enemy subclasses start their own knock-down routines.
    /// </summary>
    public virtual void KnockDown(int knockTime)
    {

    }

    /// <summary>
    /// Guarded by dead, so repeated lethal hits play the death sound and report KILL only once.
    /// Both agents are turned off so the body stops moving.
    /// </summary>
    public virtual void KillUnit()
    {
        if (dead)
        {
            return;
        }
        if (hpFloatingbar) hpFloatingbar.DestroyMe();
        dead = true;

        // Random.Range(0, 2) yields 0 or 1, so death sounds 4 and 5 are equally likely.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            audioPlayer.PlayAudio(4);
        }
        else
        {
            audioPlayer.PlayAudio(5);
        }

        // stunned makes subclasses' ChaseTarget return at once from now on.
        stunned = true;
        movAgent.enabled = false;
        navAgent.enabled = false;
        // onUnitEvent must have been set by Init; the owner is told of the death here, before any
        // deactivation.
        onUnitEvent(this, (int)EnemyEvent.KILL);
    }

    public void KillThisEnemy()
    {
        // Notify traps on range to remove this from its targets list
        foreach(TrapBehaviour trap in trapsOnRange)
        {
            trap.RemoveEnemyFromTargets(this);
        }

        // The string must match DeactivateEnemy's name. The object stays active for three seconds
        // and is then deactivated rather than destroyed, and ResetEnemy can restore its state.
        Invoke("DeactivateEnemy", 3.0f);
    }

    private void DeactivateEnemy() {
        myGameObject.SetActive(false);
    }

    public bool ReceiveDamage(int damage, int force = 0, Vector3 sourcePoint = default(Vector3), bool absoluteDirection = false)
    {
        // A positive force disables action and hands the push to ThrowableObj, whose ON FALL
        // callback restores action. This happens even for zero damage or a dead enemy.
        if (force > 0) {
            AllowAction = false;
            throwableObj.PushObject(force, sourcePoint, absoluteDirection);
        }

        if (damage != 0 && !dead) {
            // The ratio uses health before the hit: 30 damage at 100 hp gives 0.3, a light hit,
            // and 50 gives 0.5, a medium hit.
            float dmgPct = ((float)damage / (float)currentHp);
            currentHp -= damage;
            // On a lethal hit the body is pushed with damage * 20 (25 damage gives 500) and
            // KillUnit runs. The method returns true only here, and it skips the hurt sound.
            if (currentHp <= 0) {
                FxReceiveDamage(3);
                AllowAction = false;
                throwableObj.PushObject(damage * 20, sourcePoint, absoluteDirection);
                KillUnit();
                return true;
            }

            if (dmgPct <= 0.4f) {
                FxReceiveDamage(1);
                AnimateHurt();
            } else if (dmgPct > 0.4f) {
                FxReceiveDamage(2);
                AnimateHurt();
            }
            if (hpFloatingbar == null) {
                onUnitEvent(this, (int)EnemyEvent.SPAWN);
            }
            else {
                hpFloatingbar.RefreshDuration();
            }
        }

        // Every call that is not a killing hit plays hurt sound 2 or 3, including force-only
        // calls, zero-damage calls and calls on a dead enemy.
        if (UnityEngine.Random.Range(0, 2) == 0) {
            audioPlayer.PlayAudio(2);
        } else {
            audioPlayer.PlayAudio(3);
        }

        return false;
    }


    /////////////////////////////////
    //// Getters and Setters     ////
    /////////////////////////////////
    public int Id
    {
        get { return id; }
    }

    public CharacterHealth CurrentTarget
    {
        get { return currentTarget; }
    }

    public int GoldBonus
    {
        get { return goldValue; }
    }

    public int ShieldValue
    {
        get { return shieldValue; }
    }

    public float HealthPercent
    {
        // Between 0 and 1 while currentHp is in range; a killing hit can leave currentHp negative,
        // which makes this negative.
        get { return (float)currentHp / (float)totalHp; }
    }

    public float MoveSpeed
    {
        // Reads and writes the agent's live speed, not the base moveSpeed from the XML.
        get { return navAgent.speed; }
        set { navAgent.speed = value; }
    }

    public void AdjustMoveSpeed(float amount)
    {
        // -1 restores the XML speed. Any other value multiplies the current speed, so multipliers
        // stack: 0.5 twice leaves 25%, and only -1 undoes them.
        if (amount == -1)
        {
            navAgent.speed = this.moveSpeed;
        }
        else
        {
            navAgent.speed *= amount;
        }
    }

    public bool AllowMove
    {
        get { return allowMove; }
        // Pauses or resumes the NavMeshAgent along its current path without clearing it.
        set
        {
            allowMove = value;
            if(value)
            {
                this.navAgent.Resume();
            }
            else
            {
                this.navAgent.Stop();
            }
        }
    }

    public bool AllowAction
    {
        // Write-only switch used around knock-backs and knock-downs. False stops movement, marks
        // the enemy stunned and cancels chasing and attacking; true clears stunned and re-enables
        // the agent through MovAgent. It writes the allowMove field directly, so the AllowMove
        // setter's Stop and Resume calls are not made.
        set
        {
            this.allowMove = value;
            this.stunned = !value;
            this.movAgent.NavAgentEnable = value;
            if (!value)
            {
                this.chasing = false;
                this.attacking = false;
            }
        }
    }

    ////////////////////////
    //// FX Management ////
    ////////////////////////
    protected void FxReceiveDamage(int damageLevel)
    {
        // Levels 1 to 3 give light, medium and death blood at the enemy's own position and
        // rotation; any other level spawns nothing.
        switch (damageLevel)
        {
            case 1:
                Instantiate(fxBlood_Light, transform.position, transform.rotation);
                break;
            case 2:
                Instantiate(fxBlood_Medium, transform.position, transform.rotation);
                break;
            case 3:
                Instantiate(fxBlood_Death, transform.position, transform.rotation);
                break;
        }
    }

    /////////////////////////////
    //// Callback Methods ////
    /////////////////////////////
    protected virtual void OnStartMovement()
    {
        
    }

    protected virtual void OnFinishMovement()
    {

    }

    protected virtual void OnPlayerEnter(Transform target)
    {
        // Duplicates are kept if the same transform enters twice.
        charsTargets.Add(target);
    }

    protected virtual void OnPlayerLeave(Transform target)
    {
        // Removes one occurrence and does nothing if the transform is absent.
        charsTargets.Remove(target);
    }

    /////////////////////////////
    //// Callback Events ////
    /////////////////////////////
    public void OnAnimationEvent(int eventCode)
    {
        // Code 6 clears the Hurt bool that AnimateHurt set; codes other than 1 and 6 are ignored.
        switch (eventCode)
        {
            case 1:     // ATTACK
                Attack();
                break;
            case 6:     // HURT
                AnimateHurt(false);
                break;
            default:
                break;
        }
    }

    public void OnMovEvent(int eventCode)
    {
        // MovAgent reports finish as code 2, where Character.OnCharEvent uses code 3.
        switch (eventCode)
        {
            case 1:
                OnStartMovement();
                break;
            case 2:
                OnFinishMovement();
                break;
        }
    }

    public void OnTriggerEvent(Collider other, bool eventCode)
    {
        // true means the collider entered the trigger area and false that it left.
        if (eventCode == false)
        {
            OnPlayerLeave(other.transform);
        }
        else if (eventCode == true)
        {
            OnPlayerEnter(other.transform);
        }
    }

    public void OnThrowEvent(int eventCode, Vector3 dir = default(Vector3))
    {
        switch (eventCode)
        {
            case 1:     // ON AIR
                isOnAir = true;
                // The world push direction is turned into local space and negated: a push pointing
                // straight back (local z -1) gives Force 1, and a push to the right (local x 1)
                // gives AngForce -1.
                Vector3 finalValue = myTransform.InverseTransformDirection(dir);
                AnimateKnocked(true, -finalValue.z, -finalValue.x);
                break;
            case 2:     // ON FALL
                // A dead enemy stays knocked down; otherwise it stands, regains action and walks
                // back to the nearest goal point.
                if (dead) { return; }
                isOnAir = false;
                AnimateKnocked(false);
                AllowAction = true;
                movAgent.MoveTo(GetClosestGoalPoint().position, 0f, true);
                break;
            default:
                break;
        }
    }

    #region Animations

    public void AnimateIdle()
    {
        // Hurt and Speed are left as they are.
        anim.SetBool("Knocked", false);
        anim.SetBool("Attack", false);
    }

    public void AnimateWalk()
    {
        anim.SetFloat("Speed", 0.5f);
    }

    public void AnimateRun()
    {
        anim.SetFloat("Speed", 1f);
    }

    public void AnimateAttack(bool doAttack = true)
    {
        anim.SetBool("Attack", doAttack);
    }

    public void AnimateHurt(bool doHurt = true)
    {
        // Ignored while isOnAir, that is between the ON AIR and ON FALL throw events.
        if (isOnAir)
        {
            return;
        }

        anim.SetBool("Hurt", doHurt);
    }

    public void AnimateKnocked(bool doKnock, float force = 0, float angForce = 0)
    {
        // Skipped when the object is inactive, for example after DeactivateEnemy; otherwise Hurt,
        // Speed and Attack are cleared before Knocked is set.
        if (!myGameObject.activeSelf)
        {
            return;
        }
        anim.SetBool("Hurt", false);
        anim.SetFloat("Speed", 0);
        anim.SetBool("Attack", false);
        anim.SetFloat("Force", force);
        anim.SetFloat("AngForce", angForce);
        anim.SetBool("Knocked", doKnock);
    }
    #endregion

    public void RotateTowards(Vector3 dir, float turningSpeed)
    {
        // A zero vector has no facing, so the method returns before LookRotation. Each call moves
        // turningSpeed * fixedDeltaTime of the way (10 * 0.02 = 20%) and keeps only yaw; the
        // scaling by the fixed step suits calls from FixedUpdate.
        if (dir.Equals(Vector3.zero))
        {
            return;
        }
        Quaternion lookRotation = myTransform.rotation;
        Quaternion direction = Quaternion.LookRotation(dir);
        lookRotation = Quaternion.Slerp(lookRotation, direction, turningSpeed * Time.fixedDeltaTime);
        Vector3 euler = lookRotation.eulerAngles;
        euler.z = 0;
        euler.x = 0;
        lookRotation = Quaternion.Euler(euler);
        myTransform.rotation = lookRotation;
    }

    public Transform GetClosestGoalPoint()
    {
        // goalPoints must not be empty. This uses straight-line distance rather than path length,
        // and ties keep the earlier point; 9999 is the starting bound, so if every point is
        // farther than that, the first one is returned.
        Transform returnedTarget = goalPoints[0];
        float minPath = 9999;
        foreach (Transform ob in goalPoints)
        {
            if (Vector3.Distance(myTransform.position, ob.position) < minPath)
            {
                returnedTarget = ob;
                minPath = Vector3.Distance(myTransform.position, ob.position);
            }
        }
        return returnedTarget;
    }

    public CharacterHealth GetClosestTarget()
    {
        // Measures NavMesh path length and leaves the shortest in distanceToTarget. If no listed
        // target is nearer than 9999, the current target is returned and distanceToTarget stays
        // 9999.
        distanceToTarget = 9999;
        CharacterHealth returnCharHealth = currentTarget;
        ArrayList removeTargets = new ArrayList();
        foreach (Transform ob in charsTargets)
        {
            // Destroyed transforms compare equal to null under Unity's overloaded ==. They are
            // collected and removed after the loop because an ArrayList cannot change during
            // foreach.
            if (ob == null)
            {
                removeTargets.Add(ob);
                continue;
            }
            float path = CalculatePathLength(ob.position);
            if (path < distanceToTarget)
            {
                distanceToTarget = path;
                returnCharHealth = ob.GetComponent<CharacterHealth>();
            }
        }

        foreach (Transform ob in removeTargets)
        {
            charsTargets.Remove(ob);
        }
        return returnCharHealth;
    }

    public CharacterHealth GetTarget()
    {
        // Picks the highest threat, starting from the current target. The current target wins ties
        // and is kept, even when it is no longer in charsTargets, unless another has strictly more
        // threat; with no current target and an empty list the result is null.
        CharacterHealth returnCharHealth = currentTarget;
        ArrayList removeTargets = new ArrayList();
        foreach (Transform ob in charsTargets)
        {
            if (ob == null)
            {
                removeTargets.Add(ob);
                continue;
            }
            CharacterHealth otherCharHealth = ob.GetComponent<CharacterHealth>();
            if (returnCharHealth == null)
            {
                returnCharHealth = otherCharHealth;
            }
            else if (otherCharHealth.threat > returnCharHealth.threat)
            {
                returnCharHealth = otherCharHealth;
            }
        }

        foreach (Transform ob in removeTargets)
        {
            charsTargets.Remove(ob);
        }
        return returnCharHealth;
    }

    protected float CalculatePathLength(Vector3 targetPosition)
    {
        // Create a path and set it based on a target position.
        var path = new UnityEngine.NavMeshPath();
        // With the agent disabled the path stays empty, and the length becomes the straight line
        // from this position to the target.
        if (navAgent.enabled)
            navAgent.CalculatePath(targetPosition, path);

        // Create an array of points which is the length of the number of corners in the path + 2.
        Vector3[] allWayPoints = new Vector3[path.corners.Length + 2];

        // The first point is the enemy's position.
        allWayPoints[0] = transform.position;

        //THe last point is the target position.
        allWayPoints[allWayPoints.Length - 1] = targetPosition;

        // The points inbetween are the corners of the path.
        for (int i = 0; i < path.corners.Length; i++)
        {
            allWayPoints[i + 1] = path.corners[i];
        }

        // Create a float to store the path length that is by default 0.
        float pathLength = 0.0f;

        // Increment the path length by an amount equal to the distance between each waypoint and the next.
        for (int i = 0; i < allWayPoints.Length - 1; i++)
        {
            // Example: position (0,0,0), one corner (3,0,0) and target (3,0,4) give 3 + 4 = 7,
            // against 5 in a straight line.
            pathLength += Vector3.Distance(allWayPoints[i], allWayPoints[i + 1]);
        }

        return pathLength;
    }

    public bool IsImmuneToTrap(string trapId) {
        foreach(string id in immunityTraps) {
            // Exact, case-sensitive comparison against each listed trap id.
            if(id == trapId) {
                return true;
            }
        }
        return false;
    }

    public void AddTrapOnRange(TrapBehaviour trap) {
        // Duplicates are kept; RemoveTrapOnRange removes one occurrence.
        trapsOnRange.Add(trap);
    }

    public void RemoveTrapOnRange(TrapBehaviour trap) {
        trapsOnRange.Remove(trap);
    }

    ///////////////////////
    //// XML Handling ////
    //////////////////////
    public void SetMonsterAttributes(ArrayList attributesValuesList)
    {
        // Values are positional: 0 id, 1 name, 2 description, 3 size, 4 hp, 5 attack, 6 move
        // speed, 7 attack radius, 8 physical armor, 9 magic armor, 10 chase radius, 11 behaviour,
        // 12 gold, 13 shield and optional 14 trap immunities. A list shorter than 14 throws.
        this.id = Convert.ToInt32(attributesValuesList[0]);
        this.unitName = Convert.ToString(attributesValuesList[1]);
        this.description = Convert.ToString(attributesValuesList[2]);
        this.size = Convert.ToInt32(attributesValuesList[3]);
        this.behaviour = Convert.ToString(attributesValuesList[11]);

        //Agents Variables
        this.totalHp = Convert.ToInt32(attributesValuesList[4]);
        this.attack = Convert.ToInt32(attributesValuesList[5]);
        // Decimals parse with the invariant culture, so the XML needs a dot separator whatever the
        // system locale is.
        this.moveSpeed = (float)Convert.ToDouble(attributesValuesList[6], System.Globalization.CultureInfo.InvariantCulture);
        this.attackRadius = Convert.ToSingle(attributesValuesList[7], System.Globalization.CultureInfo.InvariantCulture);
        this.chaseRadius = Convert.ToInt32(attributesValuesList[10]);
        this.goldValue = Convert.ToInt32(attributesValuesList[12]);
        this.shieldValue = Convert.ToInt32(attributesValuesList[13]);
        this.physicalArmor = Convert.ToSingle(attributesValuesList[8], System.Globalization.CultureInfo.InvariantCulture);
        this.magicArmor = Convert.ToSingle(attributesValuesList[9], System.Globalization.CultureInfo.InvariantCulture);

        // Index 14 is read only when the list is long enough to hold it.
        if (attributesValuesList.Count >= 15)
        {
            this.immunityTraps = attributesValuesList[14] as List<string>;
        }

        this.currentHp = totalHp;
        // Puts the agent at the base speed, dropping any earlier AdjustMoveSpeed multiplier.
        this.navAgent.speed = this.moveSpeed;
    }

}
