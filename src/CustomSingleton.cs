/*
 * Creates one ScriptableObject of type T on first use of the class and returns that same object
 * from Instance.
 */
using UnityEngine;

public abstract class CustomSingleton<T> : ScriptableObject where T : ScriptableObject
{
	protected static readonly T _instance;

	static CustomSingleton()
	{
		_instance = ScriptableObject.CreateInstance<T>();
	}

	protected CustomSingleton()
	{
	}

	public static T Instance
	{
		get { return _instance; }
	}
}
