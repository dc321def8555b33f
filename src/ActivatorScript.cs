/*
 * Waits for a 2D trigger from an object on the actor layer whose ActorController has the same
 * PlayerId. It then activates every object in ObjectList and destroys itself, so it fires only
 * once.
 */
using UnityEngine;

public class ActivatorScript : MonoBehaviour {

	public int PlayerId;
	
	public GameObject[] ObjectList;
	
	bool ValidateTarget(GameObject obj)
	{
		if(obj.layer == GameScripts.ActorCollisionMask)
		{
			ActorController ctr = obj.GetComponent<ActorController>();
			if(ctr != null)
			{
				return ctr.iPlayerId == PlayerId;
			}
		}
		return false;
	}
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if(ValidateTarget(col.gameObject))
		{
			SetNodesActivate(true);
			DestroyObject(gameObject);
		}
	}
	
	void SetNodesActivate(bool a)
	{
		foreach(GameObject go in ObjectList)
		{
			go.SetActive(a);
		}
	}
}
