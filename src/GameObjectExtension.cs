/*
 * Finds objects by layer by scanning every active GameObject in the scene, and broadcasts a
 * message to all objects with a given tag, using the Session tag for the session variant.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameObjectExtension 
{
	
	public static GameObject[] FindGameObjectsWithLayer (string LayerName)
	{
		// An unknown layer name gives -1, which matches no object, so the result is empty.
		return FindGameObjectsWithLayer (LayerMask.NameToLayer (LayerName));
	}
	
	public static GameObject[] FindGameObjectsWithLayer (int layer)
	{
		GameObject[] goArray = GameObject.FindObjectsOfType<GameObject>();
		List<GameObject> goList = new List<GameObject>();
		foreach (GameObject go in goArray)
		{
			if (go.layer == layer)
			{
				goList.Add(go);
			}
		}
		if (goList.Count == 0)
		{
			// No match returns an empty array, which callers loop over.
			return new GameObject[0];
		}
		return goList.ToArray();
	}
	
	public static GameObject FindGameObjectWithLayer(string LayerName)
	{
		return FindGameObjectWithLayer(LayerMask.NameToLayer(LayerName));
	}
	
	public static GameObject FindGameObjectWithLayer(int layer)
	{
		GameObject[] goArray = GameObject.FindObjectsOfType<GameObject>();
		
		foreach (GameObject go in goArray)
		{
			if (go.layer == layer)
			{
				return go;
			}
		}
		return null;
	}

	public static void SendToObjects(string msg, string tag)
	{
		var go = GameObject.FindGameObjectsWithTag(tag);
		
		foreach(var l in go)
		{
			// DontRequireReceiver lets objects without that method ignore the message silently.
			l.SendMessage(msg, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public static void SendToSessionObjects(string msg)
	{
		SendToObjects(msg, "Session");
	}
}
