/*
 * Instance returns the cached T; failing that, the first T found in the scene; failing that, a T
 * added to a new hidden object.
 */
using UnityEngine;

public class CustomUnitySingleton<T> : MonoBehaviour where T : Component
{
	protected static T _instance;
	
	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				
				if (_instance == null)
				{
					GameObject o = new GameObject();
					o.hideFlags = HideFlags.HideAndDontSave;
					_instance = o.AddComponent<T>();
				}
			}
			
			return _instance;
		}
	}
}
