/*
 * Spawns effect and text prefabs through StateController.CreateNoOffset and can schedule their
 * destruction. Each prefab's own position is treated as an offset added to the requested position.
 */
using UnityEngine;
using System;

public class VFXManager : SingletonController<VFXManager> {

	public GameObject 	ExplosionPrefab;
	public GameObject	SceneText;
	public GameObject   HaloEffect;

	public void OnKillActor(Vector3 position)
	{
		GameObject obj = CreateEffect(ExplosionPrefab,position);
		// The explosion is destroyed 0.8 seconds after it is created.
		UnityEngine.Object.Destroy(obj,0.8f);
	}


	public AutoTextMesh CreateSceneText(string text, Vector3 position)
	{
		GameObject obj = StateController.CreateNoOffset(SceneText,position + SceneText.transform.position,SceneText.transform.rotation) as GameObject;
		AutoTextMesh mesh = obj.GetComponent<AutoTextMesh>();
		dbg.assert(mesh != null);
		mesh.SetText(text);
		return mesh;
	}

	public AutoTextMesh CreateSceneText(string text, Vector3 position, float sz)
	{
		// The size and colour overloads reuse the basic one, then adjust the returned mesh.
		AutoTextMesh mesh = CreateSceneText(text,position);
		mesh.TargetSize= sz;
		return mesh;
	}

	public AutoTextMesh CreateSceneText(string text, Vector3 position, float sz, Color c)
	{
		AutoTextMesh mesh = CreateSceneText(text,position);
		mesh.TargetSize= sz;
		mesh.SetColor(c);
		return mesh;
	}


	public GameObject CreateHalo(Vector3 position)
	{
		return CreateEffect(HaloEffect,position);
	}


	public GameObject CreateEffect(GameObject prefab, Vector3 position)
	{
		// A null prefab gives null and spawns nothing; a prefab stored at (0, 1, 0) and requested
		// at (5, 0, 0) appears at (5, 1, 0).
		if(prefab !=null)
		{
			return StateController.CreateNoOffset(prefab,position + prefab.transform.position,prefab.transform.rotation) as GameObject;
		}
		return null;
	}

	public GameObject CreateEffect(GameObject prefab, Vector3 position, Quaternion rot)
	{
		if(prefab !=null)
		{
			// The requested rotation is applied on top of the prefab's own rotation.
			return StateController.CreateNoOffset(prefab,position + prefab.transform.position,rot*prefab.transform.rotation) as GameObject;
		}
		return null;
	}

	public GameObject CreateEffect(GameObject prefab, Vector3 position, float time)
	{
		if(prefab !=null)
		{
			GameObject obj = StateController.CreateNoOffset(prefab,position + prefab.transform.position,prefab.transform.rotation) as GameObject;
			UnityEngine.Object.Destroy(obj,time);
			return obj;
		}
		return null;
	}
}
