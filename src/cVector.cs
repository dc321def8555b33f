/*
 * A growable array: size counts the used slots in data, m_cap is the allocated length, and every
 * growth goes through reserve, which copies into a fresh array. Lookups return size when nothing
 * matches, so callers compare the index with size. Removal either shifts the tail down, keeping
 * order, or moves the last element into the hole.
 */
using UnityEngine;
using System;

[Serializable]
public class cVector<T> 
{

	public cVector(int sz)
	{
		size = 0;
		m_cap = 0;
		data = null;
		reserve(sz.Abs());
	}
	
	public cVector(T obj, int sz)
	{
		size = 0;
		data = null;
		reserve(sz.Abs());
		size = sz;
		for (int i = 0; i < size; i++)
		{
			data[i] = obj;
		}
	}
	
	public cVector()
	{
		size = 0;
		m_cap = 0;
		data = null;
	}
	
	/// <summary>
	/// Wraps the given array without copying it, so both share storage.
	/// </summary>
	public cVector(T[] dt)
	{
		if(dt != null)
		{
			size = dt.Length;
			m_cap = dt.Length;
		}
		else
		{
			size = 0;
			m_cap = 0;
		}

		data = dt;
	}
	
	public cVector(cVector<T> v)
	{
		size = v.size;
		data = v.data == null ? null : v.data.Clone() as T[];
		m_cap = v.m_cap;
	}

	public int size { get; private set; }
	public T[] data { get; private set; }
	private int m_cap;

	public void push_back(T v)
	{
		if(size >= m_cap)
		{
			// Capacity grows 0, 1, 3, 7, 15, so pushes stay amortised constant time.
			reserve (m_cap*2 + 1);
		}

		data[size++] = v;
	}
	
	public T pop_front()
	{
		var ret = data [0];
		remove (0);
		return ret;
	}
	
	public T pop_back()
	{
		return data [--size];
	}
	
	public void insert(T[] dta)
	{
		var ds = dta.Length;
		if (size + ds >= m_cap)
		{
			reserve (m_cap + ds + 1);
		}
		
		foreach (var d in dta)
		{
			data[size++] = d;
		}
	}
	
	public void insert(T[] dta, int _count)
	{
		var ds = Mathf.Min(dta.Length, _count);
		if (size + ds >= m_cap)
		{
			reserve (m_cap + ds + 1);
		}
		for (var i = 0; i < ds; i++)
		{
			data[size++] = dta[i];
		}
	}
	
	public int find(T dta)
	{
		var _size = size;
		for (int i = 0; i < _size; i++)
		{
			if (data[i].Equals (dta))
			{
				return i;
			}
		}
		return _size;
	}

	public int find(System.Func<T, bool> f)
	{

		var _size = size;
		for (int i = 0; i < _size; i++)
		{
			if (f(data[i]))
			{
				return i;
			}
		}
		return _size;
	}
	
	public void Sort(System.Func<T, T, bool> comp)
	{
		for(var i = 0; i < size; i++)
		{
			for(var j = i+1; j < size; j++)
			{
				// Swaps whenever comp(earlier, later) is false, so comp should return true when
				// the pair is already in order.
				if(!comp(data[i], data[j]))
				{
					swap(i, j);
				}
			}
		}
	}

	public void remove(T dta)
	{
		var i = find (dta);
		if (i < size) remove (i);
	}
	
	/// <summary>
	/// Keeps only the elements for which f returns true, packing them to the front in their
	/// original order.
	/// </summary>
	public void remove(System.Func<T, bool> f)
	{


		var it = 0;
		var end = size;
		var j = 0;
		for (; it < end; it++)
		{
			if(f(data[it]))
			{
				data[j] = data[it];
				j++;
			}
		}
		
		size = j;
	}
	
	public T remove(int index)
	{
		var ret = data [index];
		size--;
		for (int i = index; i < size; i++)
		{
			data[i] = data[i + 1];
		}
		return ret;
	}
	
	public T pop(int index)
	{
		var ret = data [index];
		// Removal here is unordered: the last element fills the hole, so removing index 1 from [a,
		// b, c] leaves [a, c].
		data[index] = pop_back ();
		return ret;
	}
	
	public bool isEmpty()
	{
		return size == 0;
	}
	
	public void clear()
	{
		size = 0;
		// Drops the array entirely, and the next push_back reserves a fresh one of length 1.
		data = null;
		m_cap = 0;
	}
	
	public void resize()
	{
		reserve(size);
	}
	public void resize(int zs)
	{
		reserve(zs);
		size = zs;
	}
	
	public void reserve(int s)
	{
		var new_data = new T[s];
		var it = size;
		
		// A capacity below size truncates the contents.
		if (s < size)
		{
			size = s;
			it = s;
		}
		
		m_cap = s;
		
		for (var i = 0; i < it; i++)
		{
			new_data[i] = data[i];
		}
		
		data = new_data;
	}
	
	public void reverse()
	{
		var sz = size;
		var hlf = sz / 2;
		var i = 0;
		for (; i < hlf; i++)
		{
			swap(i, sz - i - 1);
		}
	}
	
	public T at(int index)
	{
		return data [index];
	}
	
	public void swap(cVector<T> v)
	{
		var a = size;
		size = v.size;
		v.size = a;
		
		var d = data;
		data = v.data;
		v.data = d;
		
		a = m_cap;
		m_cap = v.m_cap;
		v.m_cap = a;
	}
	
	public void swap(int i, int j)
	{
		var tmp = data[i];
		data[i] = data[j];
		data[j] = tmp;
	}
}
