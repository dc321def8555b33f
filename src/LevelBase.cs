/*
 * Builds and runs one enemy wave. PreloadWave scales the required and maximum population by
 * difficulty, then picks enemy prefabs until the required population is met. It also filters
 * formations by size and packs the enemies into a spawn order of formations followed by single
 * enemies. After OnStartLevel enables the level, each fixed step spawns the next formation once no
 * enemy points remain alive, or single enemies while under the maximum. DestroyEnemy counts the
 * population killed and pays XP, and calls EndLevel when the effective required total is reached;
 * EndLevel adjusts player difficulty and reports the result.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelBase : MonoBehaviour
{
    public int RequiredPopulation;
    public int MaxPopulation;
    public float MinDifficulty;
    public float MaxDifficulty;
    public int MaximumFormationSize;
    public PrefabItems[] EnemyList;
    public GameObject[] Formations;
    public DifficultyModifier RequiredPopulationModifier;
    public DifficultyModifier MaxPopulationModifier;

    /// <summary>
    /// PropOnLevelFinished is added in Awake so invoking this delegate never finds it empty.
    /// </summary>
    public tOnLevelFinished OnLevelFinished;

    public GameObject XpDrop;

    /// <summary>
    /// Both spawn-order lists are consumed from the back during spawning.
    /// </summary>
    cVector<FormationDescriptor> m_spawn_order_formations;
    cVector<GameObject> m_spawn_order_enemy_list;
    float m_current_difficulty;
    float m_current_difficulty_normalized;
    int m_total_points;
    int m_total_obtained_points;
    /// <summary>
    /// Population of enemies spawned and not yet destroyed; it stays at int.MaxValue until
    /// OnStartLevel sets it to 0.
    /// </summary>
    int m_current_points;
    int m_xp_reward;

    int m_modified_required_points;
    /// <summary>
    /// Actual population selected, which can exceed the required amount because prefabs are added
    /// in whole counts.
    /// </summary>
    int m_modified_required_points_effective;
    int m_modified_max_encounter_points;

    List<GameObject> m_wave_objects;
    cVector<GameObject> m_formations;

    [System.Serializable]
    public class PrefabItems
    {
        public GameObject Prefab;
        public int Counter = 1;
    }

    void Awake()
    {
        m_current_points = int.MaxValue;
        m_current_difficulty = 0.0f;
        this.enabled = false;
        OnLevelFinished += PropOnLevelFinished;
    }

    void ResetLevelStats()
    {
        m_total_points = 0;
        m_total_obtained_points = 0;

        m_wave_objects = new List<GameObject>();
        m_formations = new cVector<GameObject>();

        // Both limits use the normalized difficulty that PreloadWave sets, so it must be assigned
        // first.
        m_modified_required_points = RequiredPopulationModifier.Calculate(m_current_difficulty_normalized, RequiredPopulation);
        m_modified_max_encounter_points = MaxPopulationModifier.Calculate(m_current_difficulty_normalized, MaxPopulation);
    }

    public void AddXp(int x)
    {
        this.m_xp_reward += x;
    }

    public void PreloadWave(float current_difficulty)
    {
        m_current_difficulty = current_difficulty;
        // Example: MinDifficulty 0, MaxDifficulty 10 and difficulty 4 give 0.4.
        m_current_difficulty_normalized = (current_difficulty - MinDifficulty) / (MaxDifficulty - MinDifficulty);
        
        ResetLevelStats();
        int minimumEncounter = SelectEnemyList();

        if (Formations != null && Formations.Length > 0)
        {
            // Formation size is capped by the smallest MaximumFormationSize among the selected
            // enemies; if none were selected it stays int.MaxValue and the level's cap applies.
            SelectFormations(Formations, Mathf.Min(minimumEncounter, MaximumFormationSize));
        }
        else
        {
            GameObject[] formations = SingletonController<AIController>.Instance.AllFormations;
            SelectFormations(formations, Mathf.Min(minimumEncounter, MaximumFormationSize));
        }

        CalculateFormationsSpawnOrder();
    }

    private int SelectEnemyList()
    {
        int minimumEncounter = int.MaxValue;

        // Each pass walks the whole prefab list, so a list that needs several passes to reach the
        // requirement repeats its prefabs.
        while (m_total_points < m_modified_required_points)
        {
            int old_total = m_total_points;
            if (EnemyList == null || EnemyList.Length == 0)
            {
                GameObject[] enemies = SingletonController<AIController>.Instance.EnemyList;
                foreach (var i in enemies)
                {
                    DifficultyDescriptor dd = i.GetComponent<DifficultyDescriptor>();
                    if (dd != null)
                    {
                        // Prefabs from the shared list add SpawnMultiplier copies, so one left at
                        // 0 contributes nothing.
                        int enc = AddEnemy(i, m_current_difficulty,dd.SpawnMultiplier);
                        minimumEncounter = Mathf.Min(enc, minimumEncounter);
                    }

                    if (m_total_points >= m_modified_required_points)
                        break;
                }
            }
            else
            {
                foreach (var i in EnemyList)
                {
                    int enc = AddEnemy(i.Prefab, m_current_difficulty, i.Counter);
                    minimumEncounter = Mathf.Min(enc, minimumEncounter);

                    if (m_total_points >= m_modified_required_points)
                        break;
                }
            }
            
            // A pass that adds no population would leave the loop condition unchanged forever, so
            // that case goes through dbg.assert as the way out.
            if (dbg.assert(old_total != m_total_points, "Abnormal Level Design"))
                break;
        }

        // Example: required 10 with one prefab worth 4 and Counter 2 takes two passes and ends at
        // 16.
        m_modified_required_points_effective = m_total_points;

        return minimumEncounter;
    }

    private void SelectFormations(GameObject[] flist, int max_size)
    {
        foreach (var i in flist)
        {
            // The number of child transforms is the formation's slot count.
            int size = i.transform.childCount;
            if (size <= max_size)
            {
                m_formations.push_back(i);
            }
        }
    }

    private bool TestFormation(GameObject f, cVector<GameObject> enemy_list)
    {
        int formation_size = f.transform.childCount;
        if (formation_size > enemy_list.size)
            return false;

        FormationDescriptor fd = f.GetComponent<FormationDescriptor>();
        int total = 0, i = 0;
        // Enemies are scanned from the back, taking the first formation_size whose AirFormation is
        // allowed; once CalculateFormationsSpawnOrder has sorted the list, the back holds the
        // highest population.
        for (int j = enemy_list.size - 1; j >= 0 && i < formation_size; j--)
        {
            DifficultyDescriptor dd = enemy_list.at(j).GetComponent<DifficultyDescriptor>();
            for (int k = 0; k < fd.AllowedTypes.Length; k++)
            {
                if (dd.AirFormation == fd.AllowedTypes[k])
                {
                    int p = dd.CalculatePopulation(m_current_difficulty);
                    total += p;
                    ++i;
                    break;
                }
            }
        }

        // Passes only when every slot found an enemy and their combined population fits the
        // maximum encounter.
        if (i == formation_size && total <= m_modified_max_encounter_points)
            return true;
        else
            return false;
    }

    private GameObject FindSuitableFormation(cVector<GameObject> enemy_list)
    {
        GameObject ret = null;
        int index = -1;
        // The loop keeps the last passing formation, not the first.
        for(int i = 0;i < m_formations.size;i++)
        {
            if(TestFormation(m_formations.at(i), enemy_list))
            {
                ret = m_formations.at(i);
                index = i;
            }
        }

        if( ret != null)   // a bit funky action, but do not consume all formations by all levels, NOTE!!! level should have more enemies variety than formation variety
        {
            m_formations.push_back(m_formations.remove(index));
        }

        return ret;
    }

    private void AssignEnemyWithFormations(FormationDescriptor fdc, cVector<GameObject> enemy_list)
    {
        GameObject fgo = fdc.gameObject;
        int formation_size = fgo.transform.childCount;
        // For each slot, the backward scan removes the first allowed enemy, the same set
        // TestFormation counted, so a formation that passed always consumes formation_size
        // enemies.
        for (int i = 0, j = formation_size; i < j; i++)
        {
            bool assigned = true;
            // assigned turns false once this slot is filled, which stops both inner loops.
            for (int k = enemy_list.size - 1; k >= 0 && assigned; k--)
            {
                GameObject egb = enemy_list.at(k);
                DifficultyDescriptor dd = egb.GetComponent<DifficultyDescriptor>();
                for (int l = 0; l < fdc.AllowedTypes.Length && assigned; l++)
                {
                    if (dd.AirFormation == fdc.AllowedTypes[l])
                    {
                        enemy_list.remove(k);
                        m_spawn_order_enemy_list.push_back(egb);
                        assigned = false;
                    }
                }
            }
        }
    }

    private void AssignAIStatus(ActorController ac, EnemyAI eai, FormationType ftype, bool use_weapons)
    {
        // Right-formation enemies leave formation toward the left destination. Left-idle enemies
        // keep formation toward the right destination, three view half-widths away, with their
        // rotation reset. Any other type trips the assertion.
        switch (ftype)
        {
            case FormationType.kStandardRightFormation:
                eai.AiState = EnemyAiState.kBreakFormation;
                eai.ComputeDestination(AIDestinations.kLeftDestination, false);
                ac.WeaponsActive = use_weapons;
                break;
            case FormationType.kStandardLeftIdle:
                float orthoZoomPlayer = Camera.main.orthographicSize;
                float scaledRatioPlayer = Camera.main.aspect * orthoZoomPlayer;
                eai.AiState = EnemyAiState.kKeepFormation;
                eai.ComputeDestination(AIDestinations.kRightDestination, false, scaledRatioPlayer * 3.0f);
                ac.WeaponsActive = use_weapons;
                ac.ResetRotation(0.0f);
                break;
            default:
                dbg.assert(false);
                break;
        }
    }

    private void CalculateFormationsSpawnOrder()
    {
        // Sorting by population puts the strongest enemies at the back of the temporary list,
        // where formation tests start.
        m_wave_objects = m_wave_objects.OrderBy(s =>
        {
            DifficultyDescriptor dd = s.GetComponent<DifficultyDescriptor>();
            return dd.CalculatePopulation(m_current_difficulty);
        }).ToList();

        m_formations.Sort((p1, p2) => p1.transform.childCount < p2.transform.childCount);

        cVector<GameObject> tmp_spawn_order_enemy_list = new cVector<GameObject>();
        m_spawn_order_enemy_list = new cVector<GameObject>();
        m_spawn_order_formations = new cVector<FormationDescriptor>();

        foreach (var i in m_wave_objects)
        {
            tmp_spawn_order_enemy_list.push_back(i);
        }

        // Each iteration either fills a formation, removing its enemies, or moves every remaining
        // enemy to the single list, so the list always shrinks and the loop ends.
        while (tmp_spawn_order_enemy_list.size > 0)
        {
            GameObject formation = FindSuitableFormation(tmp_spawn_order_enemy_list);
            if (formation != null)
            {
                FormationDescriptor fd = formation.GetComponent<FormationDescriptor>();
                m_spawn_order_formations.push_back(fd);
                AssignEnemyWithFormations(fd, tmp_spawn_order_enemy_list);
            }
            else
            {
                // j is read once because pop_back shrinks the list during the loop; popping also
                // reverses these enemies' order.
                for(int i = 0,j = tmp_spawn_order_enemy_list.size;i<j;++i)
                    m_spawn_order_enemy_list.push_back(tmp_spawn_order_enemy_list.pop_back());
            }
        }

        // Reversing both lists lets pop_back hand out formations and enemies in the order they
        // were chosen.
        m_spawn_order_formations.reverse();
        m_spawn_order_enemy_list.reverse();
        
        // Dropping these means a new wave needs PreloadWave again, whose ResetLevelStats recreates
        // them.
        m_formations = null;
        m_wave_objects = null;
    }

    private int AddEnemy(GameObject o, float difficulty, int count)
    {
        DifficultyDescriptor dd = o.GetComponent<DifficultyDescriptor>();
        if (dd != null && dd.TestDifficulty(difficulty))
        {
            // Population is counted once per copy, and the prefab is added to the wave each time.
            for (int i = 0; i < count; i++)
            {
                int Population = dd.CalculatePopulation(difficulty);
                m_total_points += Population;
                m_wave_objects.Add(o);
            }
            // The returned size feeds the formation cap; ineligible prefabs return int.MaxValue so
            // they never lower it.
            return dd.MaximumFormationSize;
        }
        return int.MaxValue;
    }

    public void DestroyEnemy(ActorController ac)
    {
        // Kills while the level is disabled, such as after EndLevel, are ignored.
        if (!this.enabled)
            return;

        GameObject o = ac.gameObject;
        DifficultyDescriptor dd = o.GetComponent<DifficultyDescriptor>();

        if (dd != null)
        {
            int total_points = dd.CalculatePopulation(m_current_difficulty);
            int reward_points = dd.CalculateXpPoints();

            // Enemies without XP drops pay their reward at once; zeroing reward_points keeps the
            // final-kill branch from paying it twice.
            if (dd.GetNumberOfDrops() == 0)
            {
                this.AddXp(reward_points);
                RewardXPAuto(reward_points,ac.GetPosition());
                reward_points = 0;
            }

            m_total_obtained_points += total_points;
            m_current_points -= total_points;

            // Enemies with drops add their reward here only when their kill ends the level.
            if (m_total_obtained_points >= m_modified_required_points_effective)
            {
                AddXp(reward_points);
                RewardXPAuto(reward_points, ac.GetPosition());
                EndLevel(true);

            }
        }
    }
    
    private void RewardXPAuto(int x,Vector3 position)
    {
        // Zero or negative amounts are ignored.
        if (x <= 0)
            return;
        if(XpDrop == null)
        {
            SingletonController<PlayerStats>.Instance.AddXp(x);
        }
        else
        {
            // The drop takes the prefab's depth so it sits at the same z as the prefab.
            position.z = XpDrop.transform.position.z;
            GameObject drop = StateController.CreateNoOffset(XpDrop, position, XpDrop.transform.rotation)as GameObject;
            MoveToActor mta = drop.GetComponent<MoveToActor>();
            ActorXpCollectable axc = drop.GetComponent<ActorXpCollectable>();
            // The spawned drop is set to follow the actor and is collected straight away.
            mta.ConstantSpeed = 1.0f;
            mta.FollowActor();
            drop.MakeCutscene();
            axc.Setup(-1, x);
            axc.Collect();
        }
    }

    public void EndLevel(bool is_win)
    {
        
        this.gameObject.SetActive(false);
        // Player difficulty moves up by the collected XP on a win and down by it on a loss.
        if (is_win)
        {
            SingletonController<GameController>.Instance.GetPlayer().ChangeDifficulty(m_xp_reward);
        }
        else
        {
            SingletonController<GameController>.Instance.GetPlayer().ChangeDifficulty(-m_xp_reward);
            GameObjectExtension.SendToSessionObjects("OnSessionAbort");
        }

        // Listeners run before the object is purged and before GameController hears the result.
        OnLevelFinished(is_win);
        this.enabled = false;
        StateController.Purge(this.gameObject);

        if (is_win)
        {
            SingletonController<GameController>.Instance.WinLevel();
        }
        else
        {
            SingletonController<GameController>.Instance.LooseLevel();
        }
    }

    void FixedUpdate()
    {
        PerformUpdate(TimeExtension.gameDelta);
    }

    private void SelectObjectToSpawn()
    {
        if(m_spawn_order_formations.size > 0)
        {
            // A formation spawns only when no spawned enemy points remain, so formations come one
            // at a time.
            if(m_current_points == 0)
            {
                m_current_points += SingletonController<AIController>.Instance.SpawnEnemyWithFormation(this, m_spawn_order_formations.pop_back(), m_spawn_order_enemy_list);
            }
        }
        else if(m_spawn_order_enemy_list.size > 0 && m_current_points < m_modified_max_encounter_points)
        {
            GameObject enemyObj = m_spawn_order_enemy_list.pop_back();
            m_current_points += SingletonController<AIController>.Instance.SpawnSingleEnemy(this, enemyObj);
        }
    }

    void PerformUpdate(float delta_time)
    {
        SelectObjectToSpawn();
    }

    /// <summary>
    /// Applies the level's difficulty to a spawned actor, sets its AI id and behaviour, and returns
    /// the population it adds, or 0 if it has no DifficultyDescriptor.
    /// </summary>
    public int AssignDifficulty(ActorController ac, bool use_weapons, int id)
    {
        int points = 0;
        DifficultyDescriptor dd = ac.ActorDifficulty;
        if (dd != null)
        {
            dd.AssignDifficulty(m_current_difficulty);
            points += dd.CalculatePopulation();
            EnemyAI eai = ac.GetAi() as EnemyAI;
            if (eai != null)
            {
                eai.AiId = id;
                AssignAIStatus(ac, eai, dd.AirFormation,use_weapons);
            }
        }

        return points;
    }

    public void OnStartLevel()
    {
        // Zeroing m_current_points here is what lets the first formation spawn.
        m_current_points = 0;
        m_xp_reward = 0;
        m_total_points = 0;
        m_total_obtained_points = 0;
        this.enabled = true;
    }

    void PropOnLevelFinished(bool is_win)
    {

    }
}
