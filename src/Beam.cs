/*
 * Fires a beam that lands at once: it aims at the weapon's target with a small random offset,
 * stretches its sprite from the muzzle to that point and applies Damage during setup.
 */
using UnityEngine;

public class Beam : WeaponProjectile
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
        Vector3 direction = targetPos - position;

        SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer>();
        float defaultScale = sr.bounds.size.x;

        this.gameObject.transform.position = position + direction * 0.5f;
        this.gameObject.transform.rotation = direction.GetRotation2D();
        // Scaling x by distance over sprite width makes the beam reach the target; a 2-unit sprite
        // across a 6-unit gap gets x scale 3, centred by the midpoint placement above.
        this.gameObject.transform.localScale = new Vector3(direction.magnitude / defaultScale,1,1);

        this.HitTarget(target, Damage ,targetPos);
    }
}
