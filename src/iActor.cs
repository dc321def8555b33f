/*
 * Caches an actor's health, AI, difficulty and controller components in Awake and switches all
 * four on or off together. GetActor fetches the iActor from a game object.
 */
using UnityEngine;

public class iActor : MonoBehaviour 
{
    public ActorHealthComponent HealthComponent { get; private set; }
    public AIInterface AiComponent { get; private set; }
    public DifficultyDescriptor ActorDifficulty { get; private set; }
    public ActorController MainController { get; private set; }


    protected virtual void Awake()
    {
        HealthComponent = gameObject.GetComponent<ActorHealthComponent>();
        AiComponent = gameObject.GetComponent<AIInterface>();
        ActorDifficulty = gameObject.GetComponent<DifficultyDescriptor>();
        MainController = gameObject.GetComponent<ActorController>();
    }

    /// <summary>
    /// All four components must exist; SetComponentsEnable dereferences each of them without a
    /// check.
    /// </summary>
    public void SetComponentsEnable(bool e)
    {
        HealthComponent.enabled = e;
        AiComponent.enabled = e;
        ActorDifficulty.enabled = e;
        MainController.enabled = e;
    }
}

public static class GameObjectActorExtension
{
    public static iActor GetActor(this GameObject obj)
    {
        return obj.GetComponent<iActor>();
    }
}
