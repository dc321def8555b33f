/*
 * Base projectile that records its firing actor and player id, keeps the damage multiplier and
 * modifier from ScaleDamage, and purges itself once the time accumulated through PerformUpdate
 * exceeds Lifetime. Hits skip actors with the same player id or without a health component.
 */
using UnityEngine;

public class WeaponProjectile : MonoBehaviour {


    public float Lifetime;

    private float m_internal_timer;
    protected ActorController m_owner;
    protected int m_player_id;
    protected float m_damage_multiplier;
    protected float m_damage_modifier;

    protected virtual void PerformUpdate(float delta_time)
    {
        m_internal_timer += delta_time;

        // Expiry requires the timer to strictly exceed Lifetime, so a Lifetime of 0 expires on the
        // first positive step.
        if (this.m_internal_timer > this.Lifetime)
        {
            this.OnLifetimeExpire();
            return;
        }
    }

    protected virtual void OnLifetimeExpire()
    {
        StateController.Purge(this.gameObject);
    }

    public virtual void ScaleDamage(float a, float b)
    {
        m_damage_multiplier = a;
        m_damage_modifier = b;
    }

    public virtual void SetupProjectile(WeaponController fire_weapon, Vector3 position, float rotation)
    {
        m_owner = fire_weapon.GetParent();
        m_player_id = fire_weapon.GetParent().iPlayerId;
    }

    public int CalculateDamage(int BaseDamage)
    {
        // Base damage goes through SolvePoly with the stored multiplier and modifier, and
        // RoundToClampInt is given the bounds 0 and int.MaxValue.
        return NumberExtension.SolvePoly((float)BaseDamage, m_damage_multiplier, m_damage_modifier).RoundToClampInt(0, int.MaxValue);
    }

    public void HitTarget(ActorController ac, int damage, Vector3 worldspace_position)
    {
        ActorHealthComponent ahp = ac.GetHealthComponent();
        // This overload applies damage as given, crediting m_owner; the GameObject overload scales
        // it first.
        ahp.HitObject(damage, this.m_owner, worldspace_position);
    }

    public bool HitTarget(GameObject o, int damage, Vector3 worldspace_position)
    {
        ActorController ac = o.GetComponent<ActorController>();
        if (ac != null && ac.iPlayerId != this.m_player_id && ac.GetHealthComponent() != null)
        {
            HitTarget(ac, CalculateDamage(damage), worldspace_position);
            return true;
        }

        return false;
    }
}
