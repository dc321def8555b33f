/*
 * Hits the weapon's target the moment it is set up: it moves to a randomly offset point on the
 * target and parents itself to it so it follows.
 */
using UnityEngine;

public class InstantBullet : WeaponProjectile
{
    public int Damage;

    void FixedUpdate()
    {
        this.PerformUpdate(TimeExtension.gameDelta);
    }

    public override void SetupProjectile(WeaponController fire_weapon, Vector3 position, float rotation)
    {
        base.SetupProjectile(fire_weapon, position, rotation);
        
        GameObject target = fire_weapon.GetTarget();
        Vector3 targetPos = target.transform.position;

        targetPos.x += SingletonController<InputController>.Instance.RandFloat() * 0.5f;
        targetPos.y += SingletonController<InputController>.Instance.RandFloat() * 0.5f;
        // Adding its own z keeps this object's depth offset relative to the target.
        targetPos.z += this.gameObject.transform.position.z;

        this.gameObject.transform.position = targetPos;

        this.gameObject.transform.parent = target.transform;
        
        this.HitTarget(target, Damage, targetPos);
    }
}
