/*
 * Spawns debris prefabs from DebreeList when the ActorHealthComponent on the same object reports a
 * kill or, if SpawnOnKill is off, a hit. Start picks one of eight callbacks by three switches:
 * random or indexed choice; handing prefabs to an iDebreeHandler or spawning them directly through
 * StateController.CreateNoOffset; and kill or hit. Each spawn takes its z from the prefab, so only
 * x and y follow the event position, and uses this object's rotation.
 */
using UnityEngine;

//generates some enabled gizmos upon death
//i.e. explosion debree / some debree leftovers
//used for other prefabs that are lying around for performance reasons
public class DebreeGenerator : MonoBehaviour
{
    public bool SpawnOnKill;//spawn on death or spawn on hit?
    public bool SpawnRandom;
    public int DebreeCount;
    public GameObject[] DebreeList;

    private iDebreeHandler m_handler;

	// Use this for initialization
	void Awake ()
    {
        // Looked up in Awake so Start already knows whether the handler callbacks can be wired.
        m_handler = GetComponent<iDebreeHandler>();
    }

    void Start()
    {
        ActorHealthComponent health_com = gameObject.GetComponent<ActorHealthComponent>();
        // Nothing is wired without a health component or with an empty DebreeList, so such an
        // object never spawns debris.
        if (health_com!=null && DebreeList.Length>0)
        {
            if (SpawnRandom)
            {
                if (m_handler != null)
                {
                    if (SpawnOnKill)
                        health_com.OnKillDelegate += OnKillWithHandlerRandom;
                    else
                        health_com.OnHitDelegate += OnHitWithHandlerRandom;
                }
                else
                {
                    if (SpawnOnKill)
                        health_com.OnKillDelegate += OnKillRandom;
                    else
                        health_com.OnHitDelegate += OnHitRandom;
                }
            } else { 
                if (m_handler != null)
                {
                    if (SpawnOnKill)
                        health_com.OnKillDelegate += OnKillWithHandler;
                    else
                        health_com.OnHitDelegate += OnHitWithHandler;
                }
                else
                {
                    if (SpawnOnKill)
                        health_com.OnKillDelegate += OnKill;
                    else
                        health_com.OnHitDelegate += OnHit;
                }
            }
        }
        // Spawning is driven only by the delegates, so the component needs no per-frame update.
        enabled = false;
    }

    //generate debree
    void OnHit(ActorController by, int damage, Vector3 wp)
    {
        // Indexed spawning takes DebreeList[0] to DebreeList[DebreeCount - 1], so DebreeCount must
        // not exceed the list length; with 3 prefabs and DebreeCount 2, only the first two spawn.
        for (int i = 0; i < DebreeCount; ++i)
            SpawnDebree(i, wp);
    }

    //generate debree
    void OnKill(ActorController by, Vector3 at_position)
    {
        for (int i = 0; i < DebreeCount; ++i)
            SpawnDebree(i, at_position);
    }

    //generate debree
    void OnHitWithHandler(ActorController by, int damage, Vector3 wp)
    {
		for (int i = 0; i < DebreeCount; ++i) {
			GameObject o = GetDebree(i);
			// wp is a copy, so setting its z to the prefab's z does not touch the caller's
			// position; the handler does the instantiation.
			wp.z = o.transform.position.z;
            m_handler.HandleNewDebree(o, wp, gameObject.transform.rotation);
		}
    }

    //generate debree
    void OnKillWithHandler(ActorController by, Vector3 at_position)
    {
		for (int i = 0; i < DebreeCount; ++i) {
			GameObject o = GetDebree(i);
			at_position.z = o.transform.position.z;
            m_handler.HandleNewDebree(o, at_position, gameObject.transform.rotation);
		}
    }

    //generate debree
    void OnHitRandom(ActorController by, int damage, Vector3 wp)
    {
        // Each of the DebreeCount spawns draws its own prefab, so the same one may appear several
        // times.
        for (int i = 0; i < DebreeCount; ++i)
            SpawnRandomDebree(wp);
    }

    //generate debree
    void OnKillRandom(ActorController by, Vector3 at_position)
    {
        for (int i = 0; i < DebreeCount; ++i)
            SpawnRandomDebree(at_position);
    }

    //generate debree
    void OnHitWithHandlerRandom(ActorController by, int damage, Vector3 wp)
    {
		for (int i = 0; i < DebreeCount; ++i) {
			GameObject o = GetRandomDebree();
			wp.z = o.transform.position.z;
            m_handler.HandleNewDebree(o, wp, gameObject.transform.rotation);
		}
    }

    //generate debree
    void OnKillWithHandlerRandom(ActorController by, Vector3 at_position)
    {
		for (int i = 0; i < DebreeCount; ++i) {
			GameObject o = GetRandomDebree();
			at_position.z = o.transform.position.z;
            m_handler.HandleNewDebree(o, at_position, gameObject.transform.rotation);
		}
    }

    //this function is responsible for actual debree generation
    Object SpawnDebree(int index, Vector3 position)
    {
        GameObject debree = DebreeList[index];
        position.z = debree.transform.position.z;//don't modify prefab default position
        return StateController.CreateNoOffset(debree, position, gameObject.transform.rotation);
    }

    /// <summary>
    /// This overload spawns at this object's own position instead of an event position.
    /// </summary>
    Object SpawnDebree(int index)
    {
        GameObject debree = DebreeList[index];
        Vector3 vec = gameObject.transform.position;
        vec.z = debree.transform.position.z;//don't modify prefab default position
        return StateController.CreateNoOffset(debree, vec, gameObject.transform.rotation);
    }

    Object SpawnRandomDebree(Vector3 position)
    {
        // The index comes from the InputController's RandInt over 0 and DebreeList.Length rather
        // than from UnityEngine.Random.
        int index = SingletonController<InputController>.Instance.RandInt(0, DebreeList.Length);
        GameObject debree = DebreeList[index];
        position.z = debree.transform.position.z;//don't modify prefab default position
        return StateController.CreateNoOffset(debree, position, gameObject.transform.rotation);
    }

    Object SpawnRandomDebree()
    {
        int index = SingletonController<InputController>.Instance.RandInt(0, DebreeList.Length);
        GameObject debree = DebreeList[index];
        Vector3 vec = gameObject.transform.position;
        vec.z = debree.transform.position.z;//don't modify prefab default position
        return StateController.CreateNoOffset(debree, vec, gameObject.transform.rotation);
    }
    
    /// <summary>
    /// Returns the prefab itself, not an instance; the handler callbacks pass it to
    /// HandleNewDebree, which decides whether to spawn it.
    /// </summary>
    public GameObject GetDebree(int index)
    {
        return DebreeList[index];
    }

    public GameObject GetRandomDebree()
    {
        int index = SingletonController<InputController>.Instance.RandInt(0, DebreeList.Length);
        return DebreeList[index];
    }
}
