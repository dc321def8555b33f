/*
 * On start, gives the 2D rigidbody one impulse in a random direction and turns the object to face
 * that way; with no body, or while paused, the component just disables itself.
 */
using UnityEngine;

public class StartImpulse2D : MonoBehaviour
{
	public float MinForce;
	public float MaxForce;
	
	public virtual void Start ()
	{
		var rb = gameObject.rigidbody2D;
		if (rb != null && !TimeExtension.isPaused)
		{
			var forceValue = SingletonController<InputController>.Instance.RandFloat(MinForce, MaxForce);
			var rotationValue = SingletonController<InputController>.Instance.RandFloat(0, 720);
			rb.AddImpulse(Vector2.right.Rotate(rotationValue) * forceValue);
			
			gameObject.transform.rotation = Quaternion.Euler(0, 0, rotationValue);
		}
		else 
		{
			enabled = false;
		}
	}
}
