/*
 * Scales a particle emitter with damage: on each hit or regeneration event of the health component
 * found up the hierarchy, emission is recomputed from the health ratio. Emission starts switched
 * off.
 */
using UnityEngine;

public class ActorParticleEmitterController : MonoBehaviour
{
    public float MinHealthRatio;
    public float MaxHealthRatio;

    private ActorHealthComponent m_hc;
    private ParticleSystem m_ps;

    void Awake()
    {
        m_ps = gameObject.particleSystem;
        m_ps.enableEmission = false;

        m_hc = gameObject.FindComponentUp<ActorHealthComponent>();
        m_hc.OnHitDelegate += OnHitDelegate;
        m_hc.OnRegenHealth += OnRegenHealth;
    }

    public void OnHitDelegate(ActorController by_unit, int damage, Vector3 wp)
    {
        CalculateParticlecount();
    }

    public void OnRegenHealth(bool is_full)
    {
        CalculateParticlecount();
    }

    private void CalculateParticlecount()
    {
        float ratio = m_hc.GetRatio();

        if (ratio < MaxHealthRatio)
        {
            ratio = Mathf.Clamp(ratio, MinHealthRatio, MaxHealthRatio);
            ratio -= MinHealthRatio;//make ratio linear
            int max_particles = m_ps.maxParticles;
            // Example: Min 0.2, Max 0.6, ratio 0.4 give (1 - 0.2 / 0.4) * maxParticles, half of
            // it; at or below Min the rate is maxParticles, and at Max or above emission is off.
            float emission_float = (1 - ratio / (MaxHealthRatio - MinHealthRatio)) * max_particles;
            int emission = emission_float.RoundToClampInt(0, max_particles);
            m_ps.emissionRate = emission;
            m_ps.enableEmission = true;
        }
        else
        {
            m_ps.enableEmission = false;
        }
    }
}
