/*
 * Player health that drives a damage overlay, whose float is set to 1 minus the health ratio, and
 * shows damage text; it also rescales current health when MaxHealth changes.
 */
using UnityEngine;

public class PlayerHealthComponent : ActorHealthComponent
{
    public Color TextColor;
    LocalPropertyController m_health_vfx;

    protected override void Start()
    {
        GameObject obj = GameObject.Find("VFX/DamageOverlay");
        if (obj!=null)
        {
            m_health_vfx = obj.GetComponent<LocalPropertyController>();
            if (m_health_vfx!=null)
            {
                OnRegenHealth += VFXOnRegenHealth;
                OnHitDelegate += VFXHitDelegate;
            }
        }

        MaxHealth.OnValueChange += RecalculateHealth;
    }

    void RecalculateHealth(int old_value, int max_value)
    {
        // Keeps the same proportion without firing delegates: health 40 going from max 100 to 150
        // becomes 40 * 150 / 100 = 60.
        SetHealth(Health * max_value / old_value);
        if (m_health_vfx != null)
            m_health_vfx.SetFloat(1.0f-GetRatio());
    }

    void VFXHitDelegate(ActorController by_unit, int Damage, Vector3 wp)
    {
        // When the hit comes through HitObject, the delegate runs before Health is lowered, so
        // this ratio is the pre-hit one.
        m_health_vfx.SetFloat(1.0f-GetRatio());
		SingletonController<VFXManager>.Instance.CreateSceneText("-" + Damage.ToString(), gameObject.transform.position, 0.05f, TextColor);
    }

    void VFXOnRegenHealth(bool is_full)
    {
        m_health_vfx.SetFloat(1.0f - GetRatio());
    }
}
