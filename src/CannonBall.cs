using UnityEngine;

/// <summary>
/// Cannon projectile: flies like the buzzsaw, stays in the barrel between shots and slows the
/// enemies it hits by the trap's effect value, a fraction of their speed.
/// </summary>
public class CannonBall : Buzzsaw
{
    public int slowDuration = 2;

    private float effectValue;

    public void Init(string _trapId, int _damage, float _speed, float _travelDistance, float _effectValue)
    {
        Init(_trapId, _damage, _speed, _travelDistance);
        effectValue = _effectValue;
    }

    protected override void OnFlightEnd()
    {
    }

    protected override void OnHitEnemy(Enemy enemy)
    {
        base.OnHitEnemy(enemy);
        if (!enemy.dead && effectValue > 0)
            enemy.gameObject.AddComponent<StatusEffect>().Init("slow", slowDuration, 0, effectValue);
    }
}
