/*
 * Instance finds or creates a T lazily. Awake keeps the object across scene loads, claims the
 * instance if it is free or already its own, and otherwise destroys its own object at once.
 */
using UnityEngine;

public class CustomUnitySingletonPersistent<T> : MonoBehaviour where T : Component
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
	
	public virtual void Awake()
	{
		DontDestroyOnLoad(gameObject);
		
		if(_instance == null || _instance == this)
		{
			_instance = this as T;
			// Runs only for the first claimer.
			CustomAwake ();
		}
		else
		{
			DestroyImmediate(gameObject);
		}
	}
	
	protected virtual void CustomAwake()
	{}
}
