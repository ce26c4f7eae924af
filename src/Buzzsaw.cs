using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Projectile of a trap: once shot it travels along the trap's forward for travelDistance,
/// damaging each enemy it passes once, then returns to the trap hidden.
/// </summary>
public class Buzzsaw : MonoBehaviour
{
    public AudioPlayer audioPlayer;

    protected string trapId;
    protected int damage;
    protected float speed;
    protected float travelDistance;

    private Vector3 startPos;
    private float travelled;
    private bool flying;
    private List<Enemy> enemiesHit = new List<Enemy>();

    public void Init(string _trapId, int _damage, float _speed, float _travelDistance)
    {
        trapId = _trapId;
        damage = _damage;
        speed = _speed;
        travelDistance = _travelDistance;
        startPos = transform.localPosition;
    }

    /// <summary>
    /// Animation event of the trap's trigger clip, through its FX trigger.
    /// </summary>
    public void Shoot()
    {
        gameObject.SetActive(true);
        transform.localPosition = startPos;
        travelled = 0;
        enemiesHit.Clear();
        flying = true;
    }

    void Update()
    {
        if (!flying)
            return;

        float step = speed * Time.deltaTime;
        transform.position += transform.parent.forward * step;
        travelled += step;
        if (travelled >= travelDistance)
        {
            flying = false;
            transform.localPosition = startPos;
            OnFlightEnd();
        }
    }

    protected virtual void OnFlightEnd()
    {
        gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        if (!flying)
            return;

        Enemy enemy = other.GetComponent<Enemy>();
        if (enemy == null || enemy.dead || enemy.IsImmuneToTrap(trapId) || enemiesHit.Contains(enemy))
            return;

        enemiesHit.Add(enemy);
        OnHitEnemy(enemy);
    }

    /// <summary>
    /// An enemy already touching the projectile when it sets off is hit as well.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        OnTriggerEnter(other);
    }

    protected virtual void OnHitEnemy(Enemy enemy)
    {
        enemy.ReceiveDamage(damage, 0, transform.position, false);
    }
}
