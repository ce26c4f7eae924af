/*
 * A decoy trap: on start it adds itself to the target list of each living, non-immune enemy within
 * radius effectValue. It takes hits through a CharacterHealth set up from the XML duration. When
 * that health reports destruction, it damages enemies in the same radius, spawns an effect and
 * removes itself.
 */
using UnityEngine;

public class DummyTrapBehaviour : TrapBehaviour
{
    public AudioPlayer audioPlayer;

    public GameObject trapFx;


    private void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    private void Start()
    {
        base.Start();

        audioPlayer.PlayAudio(0, false);

        //Enables the trap effect radius
        this.collider.enabled = true;

        //Add the already existing enemies on the effect list
        AddOnEnemiesList();
    }

    protected override void OnSetupXml()
    {
        CharacterHealth _health = gameObject.GetComponent<CharacterHealth>();
        // OnSetupXml runs at the end of Init, so duration here already includes upgrades, and
        // OnAttackedBy becomes the health callback.
        _health.Init(OnAttackedBy, duration, 0, 0);
    }

    // Update is called once per frame
    private void Update()
    {
        base.Update();
    }

    public void OnAttackedBy(GameObject target, int eventCode, int dmg)
    {
        // Event 1 only plays clip 1; event 2 calls Detonate, which plays clip 1 as well.
        switch (eventCode)
        {
            case 1://Took Hit

                audioPlayer.PlayAudio(1, false);

                break;

            case 2://Being destroyed

                Detonate();

                break;
        }
    }

    public void Detonate()
    {
        audioPlayer.PlayAudio(1, false);

        Collider[] targets;
        // The blast uses effectValue as its radius, the same sphere AddOnEnemiesList used. It is
        // sampled again at detonation, so enemies that walked in after Start are hit too.
        targets = Physics.OverlapSphere(myTransform.position, effectValue);

        foreach (Collider c in targets)
        {
            if (c.gameObject.tag == "Enemy")
            {
                Enemy enemy = c.gameObject.GetComponent<Enemy>();

                if (enemy == null)
                    continue;

                if (enemy.dead)
                    continue;

                if (enemy.IsImmuneToTrap(trapId))
                    continue;

                enemy.ReceiveDamage(damage, 0, myTransform.position, false);
            }
        }

        Transform fx = (Instantiate(trapFx, this.transform.position, Quaternion.identity) as GameObject).transform;
        // The audio player's transform is moved under the spawned effect before RemoveTrap
        // destroys this trap's GameObject.
        audioPlayer.transform.parent = fx;

        RemoveTrap();
    }

    public void AddOnEnemiesList()
    {
        Collider[] targets;
        targets = Physics.OverlapSphere(myTransform.position, effectValue);

        foreach (Collider c in targets)
        {
            if (c.gameObject.tag == "Enemy")
            {
                Enemy enemy = c.gameObject.GetComponent<Enemy>();

                if (enemy == null)
                    continue;

                if (enemy.dead)
                    continue;

                if (enemy.IsImmuneToTrap(trapId))
                    continue;

                // Each qualifying enemy gets this trap's transform added to charsTargets, and this
                // only happens once, from Start.
                enemy.charsTargets.Add(transform);
            }
        }
    }
}
