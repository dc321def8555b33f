/*
 * The first T to wake becomes Instance and survives scene loads, while later copies destroy
 * themselves. Instance is null until that first Awake.
 */
using UnityEngine;

public class SingletonController<T> : MonoBehaviour where T : Component
{
	public static T Instance { get; private set; }
	
	public virtual void Awake()
	{
		DontDestroyOnLoad(gameObject);

		if(Instance == null)
		{
			Instance = this as T;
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
