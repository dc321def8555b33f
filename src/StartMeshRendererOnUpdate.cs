/*
 * In its first LateUpdate, enables any MeshRenderer on this object, then disables itself so it
 * runs only once.
 */
using UnityEngine;

public class StartMeshRendererOnUpdate : MonoBehaviour 
{
	private void LateUpdate ()
	{
		MeshRenderer m = GetComponent<MeshRenderer>();
		
		if(m != null)
		{
			m.enabled = true;
		}
		
		enabled = false;
	}
}
