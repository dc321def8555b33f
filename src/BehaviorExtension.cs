/*
 * Extension methods on GameObject that search up or across the transform hierarchy for a
 * component, tag an object, and read the material of its mesh renderer or, failing that, its
 * sprite renderer.
 */
using UnityEngine;

public static class BehaviorExtension
{	
	public static T FindComponentUp<T>(this GameObject t) where T : Component
	{
		var c = t.GetComponent<T>();
		if(c != null)
		{
			return c;
		}
		else if(t.transform.parent == null)
		{
			return null;
		}
		else
		{
			// Recurses one parent at a time and returns null once the root has no T.
			return t.transform.parent.gameObject.FindComponentUp<T>();
		}
	}
	
	public static T FindComponentInTree<T>(this GameObject t) where T : Component
	{
		return t.transform.root.gameObject.GetComponentInChildren<T>();
	}
	
	public static void MakeCutscene(this GameObject t)
	{
		// The tag must exist in the project's tag list.
		t.tag = "Cutscene";
	}

	public static Material GetFirstMaterial(this GameObject t)
	{
		var mesh = t.GetComponent<MeshRenderer>();
		if(mesh != null)
		{
			return mesh.material;
		}

		var sprite = t.GetComponent<SpriteRenderer>();
		if(sprite != null)
		{
			return sprite.material;
		}

		return null;
	}

	public static Material[] GetMaterials(this GameObject t)
	{
		var mesh = t.GetComponent<MeshRenderer>();
		if(mesh != null)
		{
			return mesh.materials;
		}
		
		var sprite = t.GetComponent<SpriteRenderer>();
		if(sprite != null)
		{
			return sprite.materials;
		}
		
		return null;
	}
}
