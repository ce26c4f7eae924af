using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Character
/// General class for player characters
/// </summary>
[RequireComponent(typeof (MovAgent))]
public class Player : MonoBehaviour
{
	/// <summary>
	/// Drives the state checks in this class; Moving and Idle are set by movement, the others are
	/// named for knockdown and death.
	/// </summary>
	public enum Action
	{
		Idle,			// Player is waiting next action.
		Moving,			// Player is walking to a targeted point.
		Attacking,		// Player is attacking or executing skills
		Knocked,		// Player is knocked, cannot do anything.
		Dead,			// Player is dead, waiting revive!
	}

	/// <summary>
	/// Event codes sent so far: 1 attack, 2 attack animation hit, 3 attacked, 4 skill 1, 5 skill 2,
	/// 6 death.
	/// </summary>
	public delegate void EventTriggerCallback(GameObject obj, int eventCode);

	public AudioPlayer audioPlayerFx;
	public AudioPlayer audioPlayerVoice;

	// Game Controller script
	protected GameController game;

	// Private Properties
	protected Animator anim;
	protected Collider myCollider;
	protected Transform myTransform;
	protected GameObject myGameObject;
	protected bool allowMove = true;
	public bool allowAttack = true;
	public float turnSpeed = 10f;
    protected FxTrigger fxTrigger;
    
	/// <summary>
	/// Global cooldown length in seconds; CooldownGlobalAmplitude divides by it, so it must stay
	/// above zero.
	/// </summary>
	protected float cdGlobalTotal = 2f;
	public bool stunned = false;
    public bool playerHold = false;

	public Enemy currentTarget;
	protected Skill skill1 = new Skill();
	protected Skill skill2 = new Skill();
	protected float animationFade = 0.1f;

    public ArrayList enemyTargets = new ArrayList();

	protected string id;
	protected string unitName;
	protected string description;
	protected string size;
	protected int attack;
	protected int range;
	protected int moveSpeed;
	protected float armor;
	protected int totalHp;
	protected int totalMp;
	protected float manaRegenRate;
    protected string skillId1;
    protected string skillId2;
    protected bool skill1Unlocked = true;
    protected bool skill2Unlocked = true;
    
	// In game properties
	protected float cdSkill1 = 0f;
	protected float cdSkill2 = 0f;
	protected float cdSkill1Total = 0f;
	protected float cdSkill2Total = 0f;
	protected float cdGlobal = 0f;

	// Looped effect control, i.e. 'Burning' for Fire Cyclone.
	protected ArrayList effectControlArray;
	protected ArrayList auxEffectArray;

	protected Action currentAction = Action.Idle;
    public bool animatingSkill = false;
    protected bool damageChanged = false;
    protected bool speedChanged = false;
	protected CharacterHealth charHealth;

	protected float attackRadius;
	protected Vector3 startPos;
    
	[HideInInspector]
	public MovAgent movAgent;

	public bool actionDown = false;
    public bool increaseAtkSpeed = false;

    public EventTriggerCallback onTriggerEvent;
    
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// Needs exactly one object tagged GameController in the scene, or Awake throws.
		game = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		anim = GetComponent<Animator>();
        movAgent = GetComponent<MovAgent>();
        fxTrigger = GetComponent<FxTrigger>();
		// The agent reports start and finish of movement through OnMovEvent, codes 1 and 2.
		movAgent.Init(OnMovEvent);

		myTransform = transform;
		myCollider = collider;
		myGameObject = gameObject;
	}

	/// <summary>
	/// A stored status of 0, which is also what PlayerPrefs returns for a missing key, locks the
	/// skill.
	/// </summary>
	protected virtual void Start ()
	{
        // Check unlocked skills
        int requirement1 = PlayerPrefs.GetInt(PrefsKeys.Skill1StatusByHero(CharController.heroId.ToString()));
        int requirement2 = PlayerPrefs.GetInt(PrefsKeys.Skill2StatusByHero(CharController.heroId.ToString()));

        if (requirement1 == 0)
        {
            skill1Unlocked = false;
        }

        if (requirement2 == 0)
        {
            skill2Unlocked = false;
        }
	}

	/// <summary>
	/// Call after Awake: InitXml writes to movAgent, and attackRadius must be loaded before it
	/// sizes the detector sphere.
	/// </summary>
	public void Init(TextAsset skillsXml, TextAsset heroesXml)
	{
        // Player
        InitXml(skillsXml, heroesXml);

        // Enemies detector
        TriggerArea triggerArea = GetComponentInChildren<TriggerArea>();
        triggerArea.Init(OnTriggerEvent, "Enemy");
        SphereCollider sphereCollider = triggerArea.GetComponent<SphereCollider>();
        // The enemy detector and the melee reach share one radius, so enemyTargets holds exactly
        // the enemies close enough to hit.
        sphereCollider.radius = attackRadius;

        // Attack animation event
        AnimationTrigger animTrigger = GetComponent<AnimationTrigger>();
        animTrigger.Init(OnAnimationEvent);
        startPos = myTransform.position;

		// Handles all about health
		charHealth = GetComponent<CharacterHealth>();
        // Health is set up last because it needs totalHp, totalMp and manaRegenRate from the XML.
        charHealth.Init(OnCharHealthEvent, totalHp, totalMp, manaRegenRate);
	}

	/// <summary>
	/// Always reads the hero row with id "1", whatever hero is selected.
	/// </summary>
	public void InitXml(TextAsset skillsXml, TextAsset heroesXml)
	{
		XMLHandler handler = new XMLHandler(heroesXml);
        ArrayList heroAttributes = handler.GetUnitAttributesFromXml("1", "hero");
		SetHeroAttributes(heroAttributes);

        // Five stored values per skill are passed to Skill.Init; missing keys read as 0.
        int s1lvl1 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill1Id, 1));
        int s1lvl2 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill1Id, 2));
        int s1lvl3 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill1Id, 3));
        int s1lvl4 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill1Id, 4));
        int s1lvl5 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill1Id, 5));
        skill1.Init(
            skillId1,
            skillsXml,
            s1lvl1,
            s1lvl2,
            s1lvl3,
            s1lvl4,
            s1lvl5
        );

        int s2lvl1 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill2Id, 1));
        int s2lvl2 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill2Id, 2));
        int s2lvl3 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill2Id, 3));
        int s2lvl4 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill2Id, 4));
        int s2lvl5 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill2Id, 5));
        skill2.Init(
            skillId2,
            skillsXml,
            s2lvl1,
            s2lvl2,
            s2lvl3,
            s2lvl4,
            s2lvl5
        );

		// Controls all cooldowns
		cdSkill1Total=1f;
		cdSkill2Total=1f;
		cdSkill1Total = skill1.GetCooldown();
		cdSkill2Total = skill2.GetCooldown();
	}

	/// <summary>
	/// Cooldowns tick on frame time and are clamped at 0, so a check of "&gt; 0" means still
	/// cooling down.
	/// </summary>
	protected virtual void Update ()
	{
		if(GameController.isPaused)
			return;

		if(cdSkill1 > 0f)
		{
			cdSkill1 -= Time.deltaTime;
			if(cdSkill1 < 0f)
				cdSkill1 = 0f;
		}

		if(cdSkill2 > 0f)
		{
			cdSkill2 -= Time.deltaTime;
			if(cdSkill2 < 0f)
				cdSkill2 = 0f;
		}

		if(cdGlobal > 0f)
		{
			cdGlobal -= Time.deltaTime;
			if(cdGlobal < 0f)
				cdGlobal = 0f;
		}
	}

	protected virtual void FixedUpdate()
	{
		if(GameController.isPaused)
			return;
	}

	/// <summary>
	/// Moves the player to specified position
	/// </summary>
	/// <param name="targetPos">Target position.</param>
	public void MoveTo(Vector3 targetPos)
	{
		if(allowMove == false)
			return;

		// Moves the ground marker to the click point; OnFinishMovement hides it again below the
		// floor.
		game.markGuide.position = targetPos;
        // A manual move drops the current target so FixedUpdate stops chasing it.
        currentTarget = null;
        currentAction = Action.Moving;
		// The last argument is false while a skill animates, so the move then runs without
		// changing the walk animation.
		movAgent.MoveTo(targetPos, 0, !animatingSkill);
	}

	/// <summary>
	/// Respawn player. To be overritten.
	/// </summary>
	public virtual void Respawn()
	{
		// Only works after a death reported through the game controller; otherwise it does
		// nothing.
		if(!game.playerDead)
			return;

        stunned = false;
		game.playerDead = false;
		myCollider.enabled = true;
	}

	/// <summary>
	/// Attack or Perform basic attack.
	/// </summary>
	public virtual void Attack()
	{
		if(onTriggerEvent != null)
			onTriggerEvent(myGameObject, 1); // 1: Player attack
	}


	/// <summary>
	/// Rotates to direction.
	/// </summary>
	/// <param name="dir">Target.</param>
	/// <param name="turningSpeed">Turning speed.</param>
	public void RotateTowards(Vector3 dir, float turningSpeed)
	{
		Quaternion myRotation = transform.rotation;
		Quaternion targetRotation = Quaternion.LookRotation(dir);
		
		// Stops early when already facing the target, saving the slerp.
		if (myRotation == targetRotation)
			return;
		
		// Uses the fixed step, so this is meant to be called from FixedUpdate; at turnSpeed 10 and
		// a 0.02 s step each call closes 20% of the gap.
		myRotation = Quaternion.Slerp(myRotation, targetRotation, turningSpeed * Time.fixedDeltaTime);
		Vector3 euler = myRotation.eulerAngles;
		// Keeps only the yaw so the hero never tilts toward targets above or below.
		euler.z = 0;
		euler.x = 0;
		myRotation = Quaternion.Euler(euler);
        
        transform.rotation = myRotation;
	}


	/// <summary>
	/// Gets the enemies in range.
	/// </summary>
	/// <returns>The enemies in range.</returns>
	/// <param name="spherePos">Sphere position.</param>
	/// <param name="radius">Radius.</param>
	public ArrayList GetEnemiesInRange(Vector3 spherePos, float radius)
	{
		ArrayList targets = new ArrayList();
		// Picks up every collider in the sphere; anything without an Enemy component is skipped.
		Collider[] enemies = Physics.OverlapSphere(spherePos, radius);

		foreach(Collider col in enemies)
		{
			if(col == null)
				continue;

			Enemy enemy = col.GetComponent<Enemy>();
			if(enemy != null)
				targets.Add(enemy);
		}

		return targets;
	}
    
    /// <summary>
    /// Turns the navigation agent and the MovAgent component on or off together.
    /// </summary>
    public bool NavAgentEnable
    {
        set {
            movAgent.NavAgentEnable = value;
            movAgent.enabled = value;
        }
    }
    
    /// <summary>
    /// Raises the click direction event.
    /// </summary>
    /// <param name="direction">Direction.</param>
    /// <param name="state">State.</param>
    public virtual void OnClickDirection(Vector3 direction, string state)
    {        
    }
	/// <summary>
	/// Removes the enemy from targets list.
	/// </summary>
	/// <param name="target">Target.</param>
	public virtual void RemoveEnemyFromTargets(Enemy target)
	{
		enemyTargets.Remove(target);
	}

	/// <summary>
	/// Gets the current position.
	/// </summary>
	public Vector3 GetPosition()
	{
		return myTransform.position;
	}
    
    public bool UnlockedSkill1 {
        get { return skill1Unlocked; }
        set { skill1Unlocked = value; }
    }

    public bool UnlockedSkill2 {
        get { return skill2Unlocked; }
        set { skill2Unlocked = value; }
    }
    
    public virtual bool AllowSkill1()
    {
        return true;
    }

    public virtual bool AllowSkill2()
    {
        return true;
    }

    public virtual void Skill1()
    {
    }
    
    /// <summary>
    /// Skill 2 action.
    /// </summary>
    public virtual void Skill2()
    {
    }

	/// <summary>
	/// Raises the enemy enter event.
	/// </summary>
	/// <param name="enemy">Enemy.</param>
	protected virtual void OnEnemyEnter(Enemy enemy)
	{
	}

	/// <summary>
	/// Raises the trigger event.
	/// </summary>
	/// <param name="other">Other.</param>
	/// <param name="eventCode">Event code.</param>
	public void OnTriggerEvent(Collider other, bool eventCode)
	{
		// Trigger flag true means enter and false means leave.
		Enemy enemy = other.GetComponent<Enemy>();

		if (eventCode == false)
			OnEnemyLeave(enemy);
		else if (eventCode == true)
			OnEnemyEnter(enemy);
	}

	/// <summary>
	/// Raises the char health event.
	/// </summary>
	/// <param name="other">Other.</param>
	/// <param name="eventCode">Event code.</param>
	/// <param name="amount">Amount.</param>
	public void OnCharHealthEvent(GameObject other, int eventCode, int amount)
	{
        // Enemy may be null when the source has no Enemy component; OnAttacked receives it as it
        // is.
        Enemy enemy = other.GetComponent<Enemy>();

		switch(eventCode)
		{
		case 1: // Attacked
			OnAttacked(enemy, amount);
			break;
		case 2: // Death
			OnDeath();
			break;
		}
	}

	/// <summary>
	/// Raises the mov event event.
	/// </summary>
	/// <param name="eventCode">Event code.</param>
	public void OnMovEvent(int eventCode)
	{
		switch(eventCode)
		{
		case 1: // Movement started
			OnStartMovement();
			break;
		case 2: // Movement finished
			OnFinishMovement();
			break;
		}
	}

	/// <summary>
	/// Raises the enemy leave event.
	/// </summary>
	/// <param name="enemy">Enemy.</param>
	protected virtual void OnEnemyLeave(Enemy enemy)
	{

	}

	/// <summary>
	/// Raises the start movement event.
	/// </summary>
	protected virtual void OnStartMovement()
	{

	}

	/// <summary>
	/// Raises the finish movement event.
	/// </summary>
	protected virtual void OnFinishMovement()
	{
		// Parks the marker at y = -999, out of view, since it is never disabled.
		game.markGuide.position = new Vector3(0, -999, 0);
	}

	/// <summary>
	/// Raises the attacked event.
	/// </summary>
	/// <param name="target">Target.</param>
	public virtual void OnAttacked(Enemy target, int dmg)
	{
		if(onTriggerEvent != null)
			onTriggerEvent(myGameObject, 3); // 3: Player attacked
	}

	/// <summary>
	/// Raises the click on enemy event.
	/// </summary>
	/// <param name="enemyTarget">Enemy target.</param>
	public virtual void OnClickOnEnemy(Enemy enemyTarget)
	{
	}

	/// <summary>
	/// Raises the animation event.
	/// </summary>
	/// <param name="eventCode">Event code.</param>
	public virtual void OnAnimationEvent(int eventCode)
	{
		switch(eventCode)
		{
		case 1:
			if(onTriggerEvent != null)
				onTriggerEvent(myGameObject, 2);
			break;
		}
	}

	/// <summary>
	/// Raises the death event.
	/// </summary>
	public virtual void OnDeath()
	{
		if(onTriggerEvent != null)
			onTriggerEvent(myGameObject, 6); // 6: Player death

        stunned = true;
		game.OnPlayerDeath();
		myCollider.enabled = false;
	}


	/// <summary>
	/// Knocks down and wake you up after some seconds.
	/// </summary>
	/// <param name="knockTime">Knock time in seconds.</param>
	public virtual void KnockDown(int knockTime)
	{
		// The wait is in whole seconds.
		StartCoroutine(KnockDownRoutine(knockTime));
	}

	IEnumerator KnockDownRoutine(int knockTime)
	{
		stunned = true;
		allowAttack = false;
		allowMove = false;
		AnimateKnocked(true);

		yield return new WaitForSeconds(knockTime);

		// If the hero died while knocked down, it stays down; Respawn restores control instead.
		if(game.playerDead)
			yield break;
		
		AnimateKnocked(false);
		allowAttack = true;
		allowMove = true;
        stunned = false;
        // Runs only for a knockdown that ends without death.
        fxTrigger.OnKnockedExit();
	}


	public bool AllowMove
	{
		get{return allowMove;}
		// Disabling movement also stops the agent at once and hides the marker.
		set{allowMove = value; if(value == false){OnFinishMovement(); movAgent.StopMovement();}}
	}

	public int AttackDamage
	{
		get{return attack;}
		set{attack = value;}
	}

	/// <summary>
	/// Runs 1 → 0 as the cooldown ends; for example 3 s left of a 6 s cooldown gives 0.5.
	/// </summary>
	public float CooldownSkill1Amplitude
	{
		get{return cdSkill1/cdSkill1Total;}
	}

	public float CooldownSkill2Amplitude
	{
		get{return cdSkill2/cdSkill2Total;}
	}

	public float CooldownGlobalAmplitude
	{
		// Runs the other way, 0 → 1; 0.5 s left of the 2 s global gives 0.75.
		get{return 1f - (cdGlobal/cdGlobalTotal);}
	}

	public float HealthPercent
	{
		get{return charHealth.HealthPercent;}
	}
	
	public float ManaPercent
	{
		get{return charHealth.ManaPercent;}
	}

    public void AudioGameWin()
    {
        audioPlayerVoice.PlayAudio(5);
    }
    
    /// <summary>
	/// Sets the hero attributes.
	/// </summary>
	/// <param name="attributesValuesList">Attributes values list.</param>
	public void SetHeroAttributes(ArrayList attributesValuesList)
	{
		// Column order of the hero row: 0 id, 1 name, 2 description, 3 size, 4 hp, 5 attack, 6 mp,
		// 7 range, 8 speed, 9 attack radius, 10 armor, 11 and 12 skill ids, 13 mana regen.
		id = Convert.ToString(attributesValuesList[0]);
		unitName = Convert.ToString(attributesValuesList[1]);
		description = Convert.ToString(attributesValuesList[2]);
		size = Convert.ToString(attributesValuesList[3]);

        skillId1 = Convert.ToString(attributesValuesList[11]);
        skillId2 = Convert.ToString(attributesValuesList[12]);
        manaRegenRate = Convert.ToSingle(attributesValuesList[13], System.Globalization.CultureInfo.InvariantCulture);

		totalHp = Convert.ToInt32(attributesValuesList[4]);
		attack = Convert.ToInt32(attributesValuesList[5]);
		totalMp = Convert.ToInt32(attributesValuesList[6]);
		range = Convert.ToInt32(attributesValuesList[7]);
		moveSpeed = Convert.ToInt32(attributesValuesList[8]);
		attackRadius = Convert.ToInt32(attributesValuesList[9]);
		armor = Convert.ToSingle(attributesValuesList[10], System.Globalization.CultureInfo.InvariantCulture);

		// Pushes the loaded speed into the agent; before this call it moves at its own default.
		movAgent.Speed = moveSpeed;
	}
    
    /// <summary>
    /// These walk, run and idle calls are ignored while a skill animation plays, so they don't cut
    /// it off.
    /// </summary>
    public virtual void AnimateWalk()
    {
        if(animatingSkill)
            return;
        anim.SetFloat("Speed", 0.5f);
    }
    
    public virtual void AnimateRun()
    {
        if(animatingSkill)
            return;
        anim.SetFloat("Speed", 1f);
    }
    
    public virtual void AnimateIdle()
    {
        if(animatingSkill)
            return;
        anim.SetFloat("Speed", 0f);
    }

	public virtual void AnimateAttack(bool doAttack)
	{
	}
    
    public virtual void AnimateKnocked(bool doActive)
    {
        // Clears any attack in progress so the knocked pose isn't covered by it.
        anim.SetBool("Attack", false);
        anim.SetBool("Knocked", doActive);
    }
}
