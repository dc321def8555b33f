/*
 * Holds an enemy's difficulty range and base stats and scales them to a chosen difficulty.
 * AssignDifficulty maps the level's difficulty to 0..1 within the range, rescales health and
 * weapon damage through PlayerStats curves, counts collectable drops and fixes the XP to hand out.
 * GetXpDrop then splits that XP across the drops, one call at a time.
 */
using UnityEngine;

public class DifficultyDescriptor : MonoBehaviour
{
    public float MinDifficultyLevel;
    public float MaxDifficultyLevel;
    public FormationType AirFormation;
    public int MaximumFormationSize;
    public int SpawnMultiplier = 0;
    public int Population;
    public int RewardXp;
    
    private float m_current_difficulty_normalized;

    private int m_xp_to_reward;
    private int m_xp_drops;

    void Awake()
    {
        // Disabled on wake; other code only reads its data and calls its methods.
        this.enabled = false;    
    }

    public bool TestDifficulty(float d)
    {
        return d >= MinDifficultyLevel && d <= MaxDifficultyLevel;
    }

    public void AssignDifficulty(float d)
    {
        AssignDifficultyNormalized(NormalizeDifficulty(d));
    }

    public float NormalizeDifficulty(float d)
    {
        // Example: with a range of 2 to 6, d = 3 gives (3 - 2) / 4 = 0.25; values outside the
        // range fall below 0 or above 1.
        return (d - MinDifficultyLevel) / (MaxDifficultyLevel - MinDifficultyLevel);
    }

    private bool AssignWeaponDiff(WeaponController wc, float d)
    {
        wc.DamageMultiplier.SetScale(new AnimationCurveCalculatorMul(SingletonController<PlayerStats>.Instance.DamageModifier.Multiplier, d));
        wc.DamageModifier.SetScale(new AnimationCurveCalculatorAdd(SingletonController<PlayerStats>.Instance.DamageModifier.Modifier, d));

        return true;
    }

    private void AssignDifficultyNormalized(float d)
    {
        m_current_difficulty_normalized = d;

        ActorHealthComponent ahc = this.gameObject.GetComponent<ActorHealthComponent>();
        if (ahc != null)
        {
            ahc.MaxHealth.SetScale(new DifficultyCalculator(SingletonController<PlayerStats>.Instance.HealthModifier, d));
            // Health is refilled after the scale changes so the actor starts at its new maximum.
            ahc.SetFullHealth();
        }

        ActorController ac = this.gameObject.GetComponent<ActorController>();
        if (ac != null)
        {
            ac.ForEachWeapon(x => AssignWeaponDiff(x, d));
        }


        // Only debris entries on the collectables layer count as XP drops.
        m_xp_drops = 0;
        DebreeGenerator[] generators = this.gameObject.GetComponents<DebreeGenerator>();
        foreach(DebreeGenerator dg in generators)
        {
            foreach(GameObject drop in dg.DebreeList)
            {
                if(drop.layer == GameScripts.CollectablesCollisionMask)
                {
                    m_xp_drops++;
                }
            }
        }
        m_xp_to_reward = CalculateXpPoints();
    }

    public int GetNumberOfDrops()
    {
        return m_xp_drops;
    }

    public int GetXpDrop()
    {
        if (m_xp_drops == 0)
            return 0;

        // left holds the count before this drop is taken.
        int left = m_xp_drops--;

        if(left == 1)
        {
            int retXP = m_xp_to_reward;
            m_xp_to_reward = 0;
            return retXP;
        }

        // Each drop takes its share rounded down, plus one. For 10 XP over 3 drops: the first gets
        // 4, the second gets 6 / 2 + 1 = 4, and the last takes the remaining 2, so the total stays
        // 10.
        int CalculatedReward = m_xp_to_reward / left + 1;
        if(CalculatedReward > m_xp_to_reward)
        {
            CalculatedReward = m_xp_to_reward;
        }
        m_xp_to_reward -= CalculatedReward;
        return CalculatedReward;
    }

    public int CalculatePopulation()
    {
        return SingletonController<PlayerStats>.Instance.PopulationModifier.Calculate(m_current_difficulty_normalized, Population);
    }

    public int CalculatePopulation(float d)
    {
        float nd = NormalizeDifficulty(d);
        
        return SingletonController<PlayerStats>.Instance.PopulationModifier.Calculate(nd, Population);
    }

    public int CalculateXpPoints()
    {
        return SingletonController<PlayerStats>.Instance.XpModifier.Calculate(m_current_difficulty_normalized, RewardXp);
    }
}
