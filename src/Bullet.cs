/*
 * Moves a bullet in a straight line toward where the weapon's target stood when it fired. Each
 * fixed update steps a stored position and writes it to the transform. Contact with the actor
 * layer deals Damage, and contact with the environment layer ends its lifetime.
 */
using UnityEngine;

public class Bullet : WeaponProjectile
{
    public float Speed;
    public int Damage;
    private Quaternion m_rotation;
    private Vector3 m_velocity;
    private Vector3 m_position;

    void FixedUpdate()
    {
        this.PerformUpdate(TimeExtension.gameDelta);
    }

    protected override void PerformUpdate(float delta_time)
    {
        base.PerformUpdate(delta_time);

        // Position is integrated from the stored copy, so anything else that moves the transform
        // is overwritten on the next step.
        m_position = m_position + m_velocity * delta_time;

        this.gameObject.transform.position = m_position;
    }

    public override void SetupProjectile(WeaponController fire_weapon, Vector3 position, float rotation)
    {
        base.SetupProjectile(fire_weapon, position, rotation);

        m_position = position;
        GameObject target = fire_weapon.GetTarget();
        Vector3 direction = target.transform.position - position;
        m_rotation = direction.GetRotation2D();

        this.gameObject.transform.rotation = m_rotation;
        this.gameObject.transform.position = position;
        // Rotating the unit right vector gives a heading that matches the sprite's rotation; Speed
        // then sets its length.
        m_velocity = m_rotation * Vector3.right;
        m_velocity *= Speed;
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == GameScripts.ActorCollisionMask)
        {
            if (HitTarget(col.gameObject, Damage, this.transform.position))
            {
                StateController.Purge(this.gameObject);
            }
        }
        else if(col.gameObject.layer == GameScripts.EnvCollisionMask)
        {
            OnLifetimeExpire();
        }
    }
}
