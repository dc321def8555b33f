/*
 * A component with empty Start and Update, adding no behaviour.
 */
using UnityEngine;

public class StartSpriteRendererOnUpdate : MonoBehaviour 
{
	void Start () 
	{
	}
	
	void Update () 
	{
	}
}
