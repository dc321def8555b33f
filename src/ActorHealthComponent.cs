/*
 * Holds an actor's health and turns each change into calls on three delegate lists (hit, kill,
 * regeneration) that other components subscribe to. HitObject applies damage or, when negative,
 * healing; SetHealth jumps to a given value; Regenerate adds health capped at MaxHealth.Value.
 * Reaching zero disables the component, and a later rise above zero through SetHealth re-enables
 * it.
 */
using UnityEngine;

public class ActorHealthComponent : MonoBehaviour
{
    public bool ResetOnNewLevel;
    public int Health;
    public ScalableInt MaxHealth;

    public tcOnHitDelegate OnHitDelegate;
    public tcOnKillDelegate OnKillDelegate;
    public tdVoidBool OnRegenHealth;

    protected virtual void Awake()
    {
        dli.init(ref OnHitDelegate);
        dli.init(ref OnRegenHealth);
        dli.init(ref OnKillDelegate);
        Health = MaxHealth.Value;
    }

    protected virtual void Start()
    {

    }

    public void KillActor(ActorController by, Vector3 at_position)
    {
        Health = 0;
        OnKillDelegate(by, at_position);
    }

    /// <summary>
    /// Example with max 100: h 150 sets 100 and reports full only if health was below 100; h 50
    /// from 80 reports a hit of 30 with no attacker; h equal to Health changes nothing; h 0 when
    /// already at 0 returns without a kill call.
    /// </summary>
    public void SetHealth(int h, bool call_delegates=false)
    {
        int max_value = MaxHealth.Value;
        //value 0 or less instantly kills us
		if (h > max_value)
        {
			bool was_full = (Health == max_value);
            Health = max_value;
            if (!was_full && call_delegates)
                OnRegenHealth(true);
            enabled = true;
            return;
        } else if (h <= 0)//we should die
        {
            if (Health == 0)//already dead
                return;
            Health = 0;
            enabled = false;
            if (call_delegates)
                OnKillDelegate(null, this.gameObject.transform.position);//call on death delegate
            return;
        } else if (h != Health)//if we differ
        {
            if (!enabled)
                enabled = true;
            if (h > Health)//meaning we actually regenerate
            {
                Health = h;
                if (call_delegates)
                    OnRegenHealth(false);
            } else//actually loosing health
            {
                int Damage = Health - h;
                Health = h;
                if (call_delegates)
                    OnHitDelegate(null, Damage, this.gameObject.transform.position);
            }
            return;
        }
    }

    public void Regenerate(int amount)
    {
        int max_value = MaxHealth.Value;
        if (Health < max_value)
        {
            Health += amount;
            // Overshoot is cut: with max 100, health 95 and amount 10 give 100 and a "full"
            // notification.
            if (Health >= max_value)
            {
                Health = max_value;
                OnRegenHealth(true);
            } else
                OnRegenHealth(false);
        } else
            Health = max_value;
    }

    public void HitObject(int Damage, ActorController by_unit, Vector3 wp)//hit us by a value
    {     
        if (Damage>0)
        {
            // Damage to an actor already at zero is ignored, so the kill delegate fires once.
            if (Health>0)//effective damage
            {
                // The hit delegate fires before Health drops, so listeners reading GetRatio here
                // see the pre-hit value.
                OnHitDelegate(by_unit, Damage, wp);
                Health -= Damage;
                if (Health <= 0)
                {
                    Health = 0;
                    enabled = false;
                    OnKillDelegate(by_unit, this.gameObject.transform.position);
                }
            }
        } else if (Damage<0)//regeneration
        {
            Regenerate(-Damage);
        }
    }

    public float GetRatio()
    {
        return (float)Health / MaxHealth.Value;
    }

    public bool WillDieOnHit(int Damage)
    {
        // Health 10 with Damage 10 gives true; an actor already at 0 gives false whatever the
        // damage.
        return (Health > 0 && (Health - Damage) <= 0);
    }

    public void OnStartGame()
    {
        if (ResetOnNewLevel)
            Health = MaxHealth.Value;
        SetFullHealth();//always resetting health, deal with it
        OnRegenHealth(true);//notify controllers of the fact
    }

    public void SetFullHealth()
    {
        Health = MaxHealth.Value;
    }
}
