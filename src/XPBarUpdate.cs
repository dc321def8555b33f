/*
 * A component whose constructor, Start and Update are all empty.
 */
using UnityEngine;

public class XPBarUpdate : MonoBehaviour 
{
	public XPBarUpdate() { }

	void Start () 
	{
		
	}
	
	void Update () 
	{
	}
}
