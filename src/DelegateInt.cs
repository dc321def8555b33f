/*
 * Wraps an int. Each time a different value is set, it calls OnValueChange(old, new) and counts
 * the change in Changed.
 */
using UnityEngine;
using System;

[Serializable]
public class DelegateInt
{
	[SerializeField]
	private int ValueInt;

	public tdVoidIntInt OnValueChange;

	public DelegateInt()
	{
		Changed = 0;
		dli.init(ref OnValueChange);
	}

	public DelegateInt(int v)
	{
		Changed = 0;
		dli.init(ref OnValueChange);
		// This goes through the setter, so new DelegateInt(5) fires the callback with (0, 5) and
		// leaves Changed at 1, while a 0 fires nothing.
		Value = v;
	}

	public DelegateInt(DelegateInt dv)
	{
		Changed = dv.Changed;
		ValueInt = dv.Value;
		OnValueChange = dv.OnValueChange.Clone() as tdVoidIntInt;
	}

	public int Value
	{
		get
		{
			return ValueInt;
		}
		set
		{
			if(ValueInt == value)
			{
				return;
			}

			var old = ValueInt;
			ValueInt = value;
			Changed++;
			OnValueChange(old, value);
		}
	}

	public int Changed { get; private set; }

	public void Trigger()
	{
		OnValueChange(ValueInt, ValueInt);
	}
}
