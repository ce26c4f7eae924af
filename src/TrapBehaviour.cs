/*
 * Base for all traps. Init reads one XML row of stats for trapId, applies the saved upgrade level
 * and resizes the trigger box. Start wires the child TriggerArea so enemies entering or leaving
 * are added to or removed from enemyList, and each enemy is told about the trap. Update counts
 * currentCooldown down to zero; subclasses call CheckTrigger, reset currentCooldown to cooldown,
 * then act on enemyList. Subclasses hook in through OnSetupXml, OnEnemyEnter and OnEnemyLeave.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrapBehaviour : MonoBehaviour
{
    public string trapId;
    public GridNode.NodeType type;

    protected int size = 1;
    public int Size
    {
        get { return size; }
    }

    protected int damage;
    protected int duration;
    protected int cost;
    public int Cost
    {
        get { return cost; }
    }

    protected float range;
    protected float triggerRange;
    protected float cooldown;
    protected string effectType = string.Empty;
    protected float effectValue;

    public bool allowRotation;

    protected float currentCooldown;

    protected bool used;
    public bool Used
    {
        get { return used; }
    }

    [HideInInspector]
    public GridNode activatedNode;

    [HideInInspector]
    protected Animation animationControl;

    protected Transform myTransform;

    /// <summary>
    /// Enemies currently inside the trigger area, in enter order; the entry at index 0 decides
    /// whether the trap fires.
    /// </summary>
    protected List<Enemy> enemyList = new List<Enemy>();


    public void Awake()
    {
        // Cached once here and used by subclasses for positions and directions.
        myTransform = transform;

        if (animationControl == null)
            animationControl = GetComponentInChildren<Animation>();
    }

    public void Start()
    {
        Transform trigger = myTransform.FindChild("TriggerArea");
        if (trigger == null)
        {
            // A trap without a child named TriggerArea never gets enemies listed through
            // OnTriggerEvent.
            return;
        }
        TriggerArea triggerArea = trigger.GetComponentInChildren<TriggerArea>();

        if (triggerArea != null)
            triggerArea.Init(OnTriggerEvent, "Enemy");
    }

    public void Init(TextAsset xml)
    {
        XMLHandler xmlHandler = new XMLHandler(xml);
        List<List<string>> upgradesList = xmlHandler.GetTypeUpgradesFromXML(trapId, "trap");

        // Row 0 holds the base stats, read by fixed column; the rows after it are upgrade steps.
        List<string> mainTrap = upgradesList[0];

        trapId = mainTrap[0];
        type = (GridNode.NodeType)System.Convert.ToInt32(mainTrap[3]);
        size = System.Convert.ToInt32(mainTrap[4]);
        cost = System.Convert.ToInt32(mainTrap[5]);
        triggerRange = (float)System.Convert.ToDouble(mainTrap[6], System.Globalization.CultureInfo.InvariantCulture);
        cooldown = (float)System.Convert.ToDouble(mainTrap[7], System.Globalization.CultureInfo.InvariantCulture);
        duration = System.Convert.ToInt32(mainTrap[8]);
        damage = System.Convert.ToInt32(mainTrap[9]);
        effectValue = (float)System.Convert.ToDouble(mainTrap[10], System.Globalization.CultureInfo.InvariantCulture);

        int level = PlayerPrefs.GetInt(PrefsKeys.TrapLevel(trapId));
        // Upgrades overwrite the base values just read, so they must come after them.
        UpdateUpgrade(upgradesList, level);

        //verifies if is the type that needs to sum a new size to the trigger
        if (triggerRange > 0)
        {
            BoxCollider trigCol = transform.FindChild("TriggerArea").GetComponent<BoxCollider>();
            // Example: triggerRange 4 gives a box 4 wide with center x 2, so it spans local x 0 to
            // 4 and grows on one side only.
            trigCol.size = new Vector3(triggerRange, trigCol.size.y, trigCol.size.z);
            trigCol.center = new Vector3(triggerRange / 2, trigCol.center.y, trigCol.center.z);
        }

        OnSetupXml();
    }

    public void UpdateUpgrade(List<List<string>> upgradesList, int upgradeLevel)
    {
        if (upgradeLevel == 0)
            return;

        // Rows 1 through upgradeLevel are applied in order, and each sets a value outright; if
        // rows 1 and 2 both change damage, row 2 wins. Unmatched names are ignored.
        for (int i = 1; i < upgradeLevel + 1; i++)
        {
            switch (upgradesList[i][1])
            {
                case "costModifier":
                    this.cost = System.Convert.ToInt32(upgradesList[i][3]);
                    break;
                case "triggerModifier":
                    this.triggerRange = System.Convert.ToInt32(upgradesList[i][3]);
                    break;
                case "damageModifier":
                    this.damage = System.Convert.ToInt32(upgradesList[i][3]);
                    break;
                case "durationModifier":
                    this.duration = System.Convert.ToInt32(upgradesList[i][3]);
                    break;
                case "cooldownModifier":
                    this.cooldown = (float)System.Convert.ToDouble(upgradesList[i][3], System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "bountyModifier":
                    this.effectValue = (float)System.Convert.ToDouble(upgradesList[i][3], System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "effectModifier":
                    this.effectValue = (float)System.Convert.ToDouble(upgradesList[i][3], System.Globalization.CultureInfo.InvariantCulture);
                    break;
            }
        }
    }

    public void Update()
    {
        if (currentCooldown > 0)
        {
            currentCooldown -= Time.deltaTime;

            // Example: 0.01 left minus a 0.016 s frame gives -0.006, which is clamped to 0.
            if (currentCooldown < 0)
            {
                currentCooldown = 0;
            }
        }
    }

    protected bool CheckTrigger()
    {
        if (currentCooldown > 0)
            return false;

        if (enemyList.Count > 0)
        {
            // Only the first listed enemy is tested. If it is null the whole list is cleared; if
            // it is dead or immune the trap does not fire this frame, even when later entries
            // qualify.
            Enemy enemy = enemyList[0];

            if (enemy == null)
            {
                enemyList.Clear();
                return false;
            }

            if (enemy.dead)
                return false;

            if (enemy.IsImmuneToTrap(trapId))
                return false;

            // used stays true once any trigger has passed.
            used = true;

            return true;
        }

        return false;
    }

    protected virtual void OnSetupXml()
    {

    }

    public void OnTriggerEvent(Collider other, bool eventCode)
    {
        const bool TRIGGER_ENTER = true;

        Enemy enemy = other.GetComponent<Enemy>();
        if (enemy == null)
            return;

        // Dead enemies are ignored for enter and exit events alike.
        if (enemy.dead)
            return;

        switch (eventCode)
        {
            case false: //trigger exit

                enemyList.Remove(enemy);
                enemy.RemoveTrapOnRange(this);
                OnEnemyLeave(enemy);

                break;
            case TRIGGER_ENTER: //trigger enter

                enemyList.Add(enemy);
                enemy.AddTrapOnRange(this);
                OnEnemyEnter(enemy);

                break;
        }
    }

    public virtual void OnEnemyEnter(Enemy other)
    {

    }

    public virtual void OnEnemyLeave(Enemy other)
    {

    }

    public void RemoveTrap()
    {
        // Frees the grid node before the GameObject is destroyed.
        activatedNode.RemoveTrapFromNode(false);
        Destroy(gameObject);
    }

    public void RemoveEnemyFromTargets(Enemy enemy)
    {
        enemyList.Remove(enemy);
    }
}
