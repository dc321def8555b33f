/*
 * Tracks the enemy actors in a level and keeps off-screen arrows for them. Each enemy registered
 * through OnNewEnemy gets an arrow from the TargetArrowSystem, and camera view events remove or
 * re-add that arrow as the enemy enters or leaves the view. On each state change, actors on the
 * "Actor" layer are first killed or re-registered, then the arrows are cleared and the camera
 * events are bound again. The spawn methods place new enemies past the right edge of the camera,
 * parent them under this object and pass each one to the level for difficulty setup, summing what
 * that returns. The actor whose iName matches iActorName is held as the local player and never
 * gets an arrow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Callback type for ForAllAi, called once for each child of the controller with that child's
/// AIInterface.
/// </summary>
public delegate void tcAIDelegate(AIInterface t);

public class AIController : SingletonController<AIController>
{
    // prefabs
    public GameObject ArrowPrefab;
    public GameObject[] EnemyList;
    public GameObject[] AllFormations;

    // shared variables
    public int iEnemyCount; // on screen / idle
    /// <summary>
    /// Name that marks the player actor; every other ActorController on the "Actor" layer is
    /// treated as an enemy.
    /// </summary>
    public string iActorName;

    // priv vars
    ActorController m_target;
    CameraController m_camera_controller;
    TargetArrowSystem m_arrow_system;
    /// <summary>
    /// Source of formation ids; each spawn call takes the next value, single spawns included.
    /// </summary>
    int m_formation_id;

    public override void Awake()
    {
        base.Awake();
        m_camera_controller = Camera.main.GetComponent<CameraController>();
        dbg.assert(ArrowPrefab != null, "Arrow prefab not assigned!");
        // The arrow system is built from ArrowPrefab here, so the assert above must hold for
        // arrows to exist.
        m_arrow_system = new TargetArrowSystem(ArrowPrefab);

        m_formation_id = 0;
    }

    void Start()
    {
        // Without a singleton instance, the code falls back to a StateController on this object
        // and hooks only the end-of-change event, so OnPreResetGame is not called in that case.
        if (StateController.Instance != null)
        {
            StateController.Instance.OnStateChange += OnResetGame;
            StateController.Instance.OnStateChangeBegin += OnPreResetGame;
        }
        else
        {
            StateController controller = gameObject.GetComponent<StateController>();
            if (controller != null)
            {
                controller.OnStateChange += OnResetGame;
            }
            else
            {
                dbg.assert(false, "Abnormal game controller!");
            }
        }
    }


    public ActorController GetLocalPlayer()
    {
        return m_target;
    }

    void LateUpdate()
    {
        // Arrows are updated in LateUpdate so they read positions after this frame's Update calls
        // have moved the actors and the camera.
        m_arrow_system.UpdateAll();
    }

    void OnPreResetGame(uint Session, GameStates old_state, GameStates new_state)
    {
        iEnemyCount = 0;

        // Remove all previous
        List<GameObject> to_delete = RefreshTarget(Session != 0);
        // The count restarts at zero so the re-registration below rebuilds it from the actors that
        // remain.
        iEnemyCount = 0; // NOw on onNewEnemy we keep track of the enemy counts


        if (new_state == GameStates.kStateLoadNextLevel)
        {
            GameObject[] actors = GameObjectExtension.FindGameObjectsWithLayer("Actor");
            foreach (GameObject o in actors)
            {
                // Actors killed just above can still be found on the layer, so they are skipped
                // and not counted again.
                if (to_delete.Contains(o))
                {
                    continue;
                }

                ActorController controller = o.GetComponent<ActorController>();
                if (controller != null && controller.iName != iActorName)
                {
                    // Each remaining enemy is counted and given an arrow, as if it had just
                    // spawned.
                    OnNewEnemy(controller);
                }
            }
        }
    }

    void OnResetGame(uint Session, GameStates old_state, GameStates new_state)
    {
        m_arrow_system.Clean();

        // Removing before adding leaves exactly one subscription per event, however many resets
        // happen.
        m_camera_controller.OnEnterView -= OnEnterView;
        m_camera_controller.OnEnterView += OnEnterView;
        m_camera_controller.OnExitView -= OnExitView;
        m_camera_controller.OnExitView += OnExitView;
    }

    /// <summary>
    /// Returns the actors it killed; the list is empty when do_delete is false.
    /// </summary>
    List<GameObject> RefreshTarget(bool do_delete)
    {
        m_target = null;
        List<GameObject> to_delete = new List<GameObject>();

        GameObject[] actors = GameObjectExtension.FindGameObjectsWithLayer("Actor");
        foreach (GameObject o in actors)
        {
            ActorController controller = o.GetComponent<ActorController>();
            if (controller != null)
            {
                if (controller.iName != iActorName)
                {
                    if (do_delete)
                    {
                        to_delete.Add(o);
                        controller.SilentKill();
                    }
                }
                else
                {
                    m_target = controller;
                    // Without deletion the scan can stop at the player, but with deletion it must
                    // reach every actor.
                    if (!do_delete)
                    {
                        break;
                    }
                }
            }
        }

        return to_delete;
    }

    public void OnNewEnemy(ActorController o)
    {
        iEnemyCount ++;
        // A new enemy is treated as outside the view, so it keeps an arrow until the camera
        // reports it entering.
        OnExitView(o);
    }

    public void OnDestroyEnemy(ActorController o)
    {
        iEnemyCount--;
        // Destroying an enemy takes its arrow away, just as entering the view does.
        OnEnterView(o);
    }

    public void ForAllAi(tcAIDelegate f)
    {
        // Only direct children are visited, which is where the spawn methods parent enemies; a
        // child without AIInterface passes null to f.
        int Count = transform.childCount;
        for (int i = 0; i < Count; ++i)
        {
            GameObject o = transform.GetChild(i).gameObject;
            AIInterface component = o.GetComponent<AIInterface>();
            f(component);
        }
    }

    public int SpawnEnemyWithFormation(LevelBase lvl, FormationDescriptor formation, cVector<GameObject> enemy_list)
    {
        float cameraOrthographicSize = Camera.main.orthographicSize;
        // Aspect times orthographicSize is half the visible width.
        float cameraViewWidth = Camera.main.aspect * cameraOrthographicSize;
        Vector3 cameraPosition = m_camera_controller.GetTargetPosition();

        int ret_sum = 0;

        int transformCount = formation.gameObject.transform.childCount;
        int formation_id = m_formation_id++;

        for (int i = 0; i < transformCount; ++i)
        {
            Vector3 spawnPosition = formation.gameObject.transform.GetChild(i).transform.position;
            // Example: aspect 1.5 and size 10 give a half width of 15; with the camera target at x
            // 100 and a slot at x 0, the enemy spawns at x 117.
            spawnPosition.x += cameraViewWidth + cameraPosition.x + 2;


            // enemy_list.pop_back() is called once per formation slot, so the list must hold at
            // least as many prefabs as the formation has children.
            GameObject newEnemyObject = (StateController.CreateNoOffset(enemy_list.pop_back(), spawnPosition, Quaternion.Euler(0, 0, 180)) as GameObject);
            newEnemyObject.transform.parent = gameObject.transform;
            ActorController ac = OnNewEnemy(newEnemyObject);
            ac.ResetPosition(spawnPosition);

            // An enemy that leaves on the left is moved back ahead of the camera rather than
            // destroyed.
            ac.OnLeftExit += delegate() { RespawnSingleEnemy(ac); };

            // you need to init diff before
            ret_sum += lvl.AssignDifficulty(ac, formation.AttackInFormation, formation_id);
        }

        return ret_sum;
    }

    public int SpawnSingleEnemy(LevelBase lvl, GameObject EnemyPrefab)
    {
        float cameraOrthographicSize = Camera.main.orthographicSize;
        float cameraViewWidth = Camera.main.aspect * cameraOrthographicSize;
        float worldHeight = EnviromentController.Instance.WorldHeight; 
        Vector3 cameraPosition = m_camera_controller.GetTargetPosition();

        // Example: with a half width of 15 and a random value of 0.5, x lands 37.5 past the camera
        // target.
        cameraPosition.x += cameraViewWidth * 2 + cameraViewWidth * SingletonController<InputController>.Instance.RandFloat();
        // Height is the random value times 45 percent of WorldHeight.
        cameraPosition.y = (SingletonController<InputController>.Instance.RandFloat() * worldHeight * 0.45f);
        cameraPosition.z = 0;

        int formation_id = m_formation_id++;

        GameObject newEnemyObject = (StateController.CreateNoOffset(EnemyPrefab, cameraPosition, Quaternion.Euler(0, 0, 180)) as GameObject);
        newEnemyObject.transform.parent = gameObject.transform;
        ActorController ac = OnNewEnemy(newEnemyObject);
        ac.OnLeftExit += delegate() { RespawnSingleEnemy(ac); };
        // A single enemy always passes true for attacking in formation, under a formation id of
        // its own.
        int ret_sum = lvl.AssignDifficulty(ac, true, formation_id);
        return ret_sum;
    }

    /// <summary>
    /// Uses the same placement as SpawnSingleEnemy, but moves the existing actor instead of
    /// creating a new one.
    /// </summary>
    public void RespawnSingleEnemy(ActorController ac)
    {
        float cameraOrthographicSize = Camera.main.orthographicSize;
        float cameraViewWidth = Camera.main.aspect * cameraOrthographicSize;
        float worldHeight = EnviromentController.Instance.WorldHeight; 
        Vector3 cameraPosition = m_camera_controller.GetTargetPosition();

        cameraPosition.x += cameraViewWidth * 2 + cameraViewWidth * SingletonController<InputController>.Instance.RandFloat();
        cameraPosition.y = (SingletonController<InputController>.Instance.RandFloat() * worldHeight * 0.45f);
        cameraPosition.z = 0;

        ac.SetPosition(cameraPosition);
    }

    public ActorController OnNewEnemy(GameObject o)
    {

        // An object without ActorController is not counted, and null is returned.
        ActorController actor = o.GetComponent<ActorController>();
        if (actor != null)
        {
            OnNewEnemy(actor);
        }

        return actor;
    }

    public ActorController OnDestroyEnemy(GameObject o)
    {
        ActorController actor = o.GetComponent<ActorController>();

        if (actor != null)
        {
            OnDestroyEnemy(actor);
        }

        return actor;
    }
    

    private void OnEnterView(ActorController ac)
    {
        // The player's own controller is never given an arrow, nor has one removed.
        if (ac != m_target)
        {
            // entering view, remove target
            m_arrow_system.RemoveObject(ac.gameObject);
        }
    }

    private void OnExitView(ActorController ac)
    {
        if (ac != m_target)
        {
            // exiting view, put target
            m_arrow_system.AddObject(ac.gameObject);
        }
    }
}
