/*
 * Helpers for multicast delegates. GameObjectDelegate keeps callbacks per object and runs them
 * once when that object is cleaned. DelegateHandler gathers undo steps into one Cleanup delegate.
 * dli seeds delegate fields with empty static handlers so they can be invoked without null checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectDelegate
{
	public delegate void tMethod();
	/// <summary>
	/// Maps each GameObject to its combined callback; an entry appears on Register and is removed
	/// on Clean.
	/// </summary>
	public Dictionary<GameObject,tMethod> m_objects = new Dictionary<GameObject, tMethod>();

	public void Register<C>(C arg, tMethod minf) where C : class
	{	
		// Only MonoBehaviour arguments are registered, under their GameObject; an instance of any
		// other class is ignored.
		MonoBehaviour mb = arg as MonoBehaviour;
		
		if(mb != null)
		{
			Register(mb.gameObject,minf);
		}		
	}

	public void Register(GameObject o, tMethod minf)
	{
		tMethod registered;
		// A second Register for the same object adds to its existing delegate, so Clean later runs
		// both callbacks in registration order.
		if(m_objects.TryGetValue(o,out registered))
		{
			registered +=minf;
			m_objects[o] = registered;
		}
		else
		{
			registered +=minf;
			m_objects[o] = registered;
		}
	}

	public void Clean(GameObject o)
	{		
		tMethod cleanup;
		// An object that was never registered, or was already cleaned, is ignored; removing the
		// entry after invoking makes a second Clean do nothing.
		if(m_objects.TryGetValue(o,out cleanup))
		{
			cleanup();
			m_objects.Remove(o);
		}
	}
}


public class DelegateHandler
{
	public delegate void TCleanupDelegate();
	public TCleanupDelegate Cleanup;  
	
	public DelegateHandler()
	{
		// Seeding Cleanup with an empty method keeps it non-null, so it can be invoked even when
		// nothing was registered.
		Cleanup += EmptyCleanup;		
	}

	public void register(tdVoidVoid a, tdVoidVoid b)
	{
		a+=b;
		Cleanup +=delegate{
						a-=b;
					};
	}

	public void register(tdVoidBool a, tdVoidBool b)
	{
		a+=b;
		Cleanup +=delegate{
						a-=b;
					};
	}

	public void register(tdVoidInt a, tdVoidInt b)
	{
		a+=b;
		Cleanup +=delegate{
						a-=b;
					};
	}

	public void register(tdVoidFloat a, tdVoidFloat b)
	{
		a+=b;
		Cleanup +=delegate{
						a-=b;
					};
	}

	public void register(tdVoidIntInt a, tdVoidIntInt b)
	{
		a+=b;
		Cleanup +=delegate{
						a-=b;
					};
	}

	public void register(tdVoidFloatFloat a, tdVoidFloatFloat b)
	{
		a+=b;
		Cleanup +=delegate{
						a-=b;
					};
	}

	public void register(tcOnKillDelegate a, tcOnKillDelegate b)
	{
		a+=b;
		Cleanup +=delegate{
						a-=b;
					};
	}

	public void register(tcOnHitDelegate a, tcOnHitDelegate b)
	{
		a+=b;
		Cleanup +=delegate{
						a-=b;
					};
	}

	public void register(tcAIDelegate a, tcAIDelegate b)
	{
		a+=b;
		Cleanup +=delegate{
						a-=b;
					};
	}

	void EmptyCleanup(){}

}

public class dli
{
	/// <summary>
	/// Through the ref parameter, each overload adds a do-nothing static handler to the caller's
	/// delegate field, so invoking it before a real subscriber is attached does not throw.
	/// </summary>
	public static void init(ref tdVoidVoid d)
	{
		d += qtdVoidVoid;
	}

	public static void init(ref tdVoidBool d)
	{
		d += qtdVoidBool;
	}

	public static void init(ref tdVoidInt d)
	{
		d += qtdVoidInt;
	}

	public static void init(ref tdVoidFloat d)
	{
		d += qtdVoidFloat;
	}

	public static void init(ref tdVoidIntInt d)
	{
		d +=qtdVoidIntInt;
	}

	public static void init(ref tdVoidFloatFloat d)
	{
		d += qtdVoidFloatFloat;
	}

	public static void init(ref tcOnKillDelegate d)
	{
		d += qtcOnKillDelegate;
	}

	public static void init(ref tcOnHitDelegate d)
	{
		d += qtcOnHitDelegate;
	}

	public static void init(ref tcAIDelegate d)
	{
		d += qtcAIDelegate;
	}

	public static void init(ref tcOnView d)
	{
		d += qtcOnView;
	}

	public static void init(ref tcOnResetDelegate d)
	{
		d += qtcOnResetDelegate;
	}


	static void qtdVoidVoid(){}
	static void qtdVoidBool(bool v){}
	static void qtdVoidInt(int v){}
	static void qtdVoidFloat(float v){}
	static void qtdVoidIntInt(int v0, int v1){}
	static void qtdVoidFloatFloat(float v0, float v1){}	
	static void qtcOnKillDelegate(ActorController by_unit, Vector3 at_position){}
	static void qtcOnHitDelegate(ActorController by_unit, int damage, Vector3 wp){}
	static void qtcAIDelegate(AIInterface i){}
	static void qtcOnView(ActorController o){}
	static void qtcOnResetDelegate(uint Session,GameStates old_state, GameStates new_state){}

}
