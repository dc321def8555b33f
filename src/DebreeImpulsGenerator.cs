/*
 * Launches a debris body once, at a random force between MinForce and MaxForce and a random angle,
 * and turns it to face that angle. Without a Rigidbody2D, or while paused, the component disables
 * itself, and either way the object is destroyed after Lifetime seconds.
 */
using UnityEngine;

public class DebreeImpulsGenerator : MonoBehaviour {
    
    public float MinForce;
    public float MaxForce;
    public float Lifetime;

    // Use this for initialization
	void Start () 
    {
        Rigidbody2D body = gameObject.rigidbody2D;
        if (body != null && !TimeExtension.isPaused)
        {
            float force = SingletonController<InputController>.Instance.RandFloat(MinForce, MaxForce);
            float angle = SingletonController<InputController>.Instance.RandFloat(0, 360 * 2);
            body.AddImpulse(Vector2.right.Rotate(angle) * force);
            gameObject.transform.rotation = Quaternion.Euler(0f, 0f, angle);
        }
        else
        {
            enabled = false;
        }

        Destroy(gameObject, Lifetime);
	}
}
