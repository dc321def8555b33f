/*
 * Wraps degrees into [0, 360) or radians into [0, 2π), and measures turns between two headings.
 */
using UnityEngine;

public static class MathExtension {

	public static float NormalizeEulerAngle(this float v)
	{
		var a = v % 360.0f;
		if(a < 0){ a += 360.0f; }
		
		return a;
	}
	
	public static float NormalizeAngle(this float v)
	{
		var a = v % (Mathf.PI*2);
		if(a < 0){ a += Mathf.PI*2; }
		
		return a;
	}

	public static float LeftEulerAngle(this float a, float b)
	{
		// Gives the counterclockwise turn from a to b, in 0–360: a=30, b=10 gives 160 - 180 = -20,
		// which becomes 340.
		var d = (b - a + 180) % 360;
		d = d - Mathf.Sign(d) * 180;
		if(d < 0){ d = d + 360; }		
		return d;
	}

	public static float RightEulerAngle(this float a, float b)
	{
		return LeftEulerAngle(b, a);
	}


}
