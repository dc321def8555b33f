/*
 * Keeps this object at the target's position plus an offset, which Awake takes from the object's
 * own starting position.
 */
using UnityEngine;

public class FollowGameObject : MonoBehaviour {

	public Vector3 Offset;

	public GameObject Target;

	public virtual void Awake()
	{
		Offset = gameObject.transform.position;
	}

	void LateUpdate()
	{
		if(Target!=null)
		{
			gameObject.transform.position = Target.transform.position + Offset;
		}
	}
}
