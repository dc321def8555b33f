/*
 * Small int and float helpers for clamping, absolute values, the linear formula v * a + b,
 * rounding, and packing two numbers into one key.
 */
using UnityEngine;

public static class NumberExtension 
{
	public static int key(this char v, int other)
	{
		return key((int)v, other);
	}	
	
	public static int Abs(this int v)
	{
		if(v < 0)
		{
			return -v;
		}
		return v;
	}
	
	public static int key(this int v, int other)
	{
		// Puts v in the bits above the low 8: 'a'.key('b') is 97 * 256 + 98 = 24930. A value of
		// other at 256 or above shares bits with v.
		return v<<8 | other; 
	}

	public static int Clamp(this int v, int min, int max)
	{
		if(v < min){ return min; }
		else if(v > max){ return max; }
		return v;
	}
	
	public static int SolvePoly(this int v, int a, int b)
	{
		return v*a + b;
	}

	public static int SolvePoly(this int v, float a, float b)
	{
		return Mathf.RoundToInt(v*a + b);
	}

	public static float Abs(this float v) 
	{
		return Mathf.Abs(v);
	}

	public static int RoundToClampInt(this float v, int min, int max)
	{
		return Mathf.RoundToInt(v).Clamp(min, max);
	}

	public static float SolvePoly(this float v, int a, int b)
	{
		return v*a + b;
	}
	
	public static float SolvePoly(this float v, float a, float b)
	{
		return v*a + b;
	}

	public static int Floor(this float v)
	{
		return Mathf.FloorToInt(v);
	}
}
