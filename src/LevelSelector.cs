/*
 * Chooses the next level from the player's current difficulty and keeps a static reference to
 * itself.
 */
using UnityEngine;

public class LevelSelector : MonoBehaviour
{
    public static LevelSelector Instance { get; private set; }

    public GameObject[] Levels;

    PlayerStats m_player;

    void Awake()
    {
        Instance = this;
        m_player = this.gameObject.GetComponent<PlayerStats>();
    }
    // Use this for initialization
    void Start ()
    {
        this.enabled = false;
        dbg.assert(Levels.Length > 0, "Levels are not speciffied in level selector component");
    }

    public GameObject SelectNextLevel()
    {
        float difficulty = m_player.GetDifficultyLevel();
        GameObject level = null;

        // The last level whose range contains the difficulty wins; for example, with ranges 0-5
        // and 3-8, difficulty 4 picks the second.
        foreach (var i in Levels)
        {
            LevelBase ldsc = i.GetComponent<LevelBase>();
            if (ldsc != null)
            {
                if (ldsc.MinDifficulty <= difficulty && difficulty <= ldsc.MaxDifficulty)
                    level = i;
            }
        }

        if (level == null)
        {
            // With no match, the last listed level is used, so Levels must not be empty.
            return Levels[Levels.Length - 1];
        }

        return level;
    }
}
