/*
 * A disabled component whose overridable HandleNewDebree creates a piece of debris, by default
 * through StateController.CreateNoOffset.
 */
using UnityEngine;

public class iDebreeHandler : MonoBehaviour
{
    protected virtual void Awake()
    {
        // It only serves as a factory, so it does not need to take part in updates.
        enabled = false;
    }

    public virtual Object HandleNewDebree(GameObject o, Vector3 position, Quaternion rotation)
    {
        return StateController.CreateNoOffset(o, position, rotation); 
    }
}
