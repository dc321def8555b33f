/*
 * Places a bomb at the firing position with a Z-axis rotation, applies Damage when its trigger
 * meets something on the actor layer, and ends its lifetime when it touches the environment layer.
 */
using UnityEngine;

public class Bomb : WeaponProjectile
{
    public int Damage;
    public float ImpulseForce;
    public float SpeedForce;

    void FixedUpdate()
    {
        this.PerformUpdate(TimeExtension.gameDelta);
    }

    protected override void PerformUpdate(float delta_time)
    {
        base.PerformUpdate(delta_time);
    }

    public override void SetupProjectile(WeaponController fire_weapon, Vector3 position, float rotation)
    {
        base.SetupProjectile(fire_weapon, position, rotation);
        
        this.gameObject.transform.position = position;
        this.gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, rotation);

        Debug.LogError("ToDo");
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == GameScripts.ActorCollisionMask)
        {
            // The bomb is purged only when HitTarget reports a hit; otherwise it stays in play.
            if (HitTarget(col.gameObject, Damage, this.transform.position))
            {
                StateController.Purge(this.gameObject);
            }
        }
        else if (col.gameObject.layer == GameScripts.EnvCollisionMask)
        {
            OnLifetimeExpire();
        }
    }
}
