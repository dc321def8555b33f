/*
 * Regenerates player health over time after a hit. A hit enables the component, FixedUpdate
 * accumulates fractional health and hands whole points to ActorHealthComponent.Regenerate, and a
 * "full" regeneration report disables it again.
 */
using UnityEngine;

public class ActorHealthRegenerator : MonoBehaviour
{
    public float HealthOverSecond;
    public float IdleHealthMultiplier;// health regeneration value used when player is not shooting

    private float m_cumulated_health;
    private PlayerActorController m_player;

 	void Awake ()
    {
        m_cumulated_health = 0.0f;
        m_player = GetComponent<PlayerActorController>();
        // With no positive rate the component never subscribes and, being disabled below, never
        // runs.
        if (HealthOverSecond > float.Epsilon)   //rather bad comparison but whatever as long as it works
        {
            ActorHealthComponent health_com = GetComponent<ActorHealthComponent>();
            health_com.OnHitDelegate += OnHit;
            health_com.OnRegenHealth += OnRegenHealth;
        }
        enabled = false;
	}
	
	void FixedUpdate ()
    {
        PerformUpdate(TimeExtension.gameDelta);
	}

    void PerformUpdate(float time)
    {
        float health_regenerated = HealthOverSecond;
        if (!m_player.isShooting())
            health_regenerated *= IdleHealthMultiplier;
        
        // Example: rate 2, idle multiplier 3, not shooting, and a 0.02 s step give 0.12 per step;
        // after nine steps 1.08 yields 1 point and keeps 0.08.
        m_cumulated_health = m_cumulated_health + health_regenerated*time;
        if (m_cumulated_health >1.0f)
        {
            int regenerate = m_cumulated_health.Floor();
            m_cumulated_health -= Mathf.Floor(m_cumulated_health);
            m_player.GetHealthComponent().Regenerate(regenerate);
        }
    }

    void OnHit(ActorController by_unit, int Damage, Vector3 wp)
    {
        if (!enabled)
        {
            enabled = true;
            m_cumulated_health = 0.0f;
        }
    }

    void OnRegenHealth(bool is_full)
    {
        if (is_full)
            enabled = false;
    }
}
