/*
 * Rotates vectors by degrees about the X, Y or Z axis or in the plane, and turns a 2D direction
 * into a Z-axis angle or rotation. The vector arrives as a copy, so the caller's value stays
 * unchanged.
 */
using UnityEngine;

public static class VectorExtensions
{
    public static Vector3 RotateX(this Vector3 v, float angle)
    {
		angle *= Mathf.Deg2Rad;
		var sin = Mathf.Sin(angle);
		var cos = Mathf.Cos(angle);
		var ty = v.y;
		var tz = v.z;
		v.y = (cos * ty) - (sin * tz);
		v.z = (cos * tz) + (sin * ty);
		
        return v;
    }
    
    public static Vector3 RotateY(this Vector3 v, float angle)
    {
		angle *= Mathf.Deg2Rad;
		var sin = Mathf.Sin(angle);
		var cos = Mathf.Cos(angle);
		var tx = v.x;
		var tz = v.z;
		v.x = (cos * tx) + (sin * tz);
		v.z = (cos * tz) - (sin * tx);
		
        return v;
    }

    public static Vector3 RotateZ(this Vector3 v, float angle)
    {
		angle *= Mathf.Deg2Rad;
		var sin = Mathf.Sin(angle);
		var cos = Mathf.Cos(angle);
		var tx = v.x;
		var ty = v.y;
		v.x = (cos * tx) - (sin * ty);
		v.y = (cos * ty) + (sin * tx);
		
        return v;
    }

    public static Vector2 Rotate(this Vector2 v, float angle)
    {
		angle *= Mathf.Deg2Rad;
		var sin = Mathf.Sin(angle);
		var cos = Mathf.Cos(angle);
		var tx = v.x;
		var ty = v.y;
		v.x = (cos * tx) - (sin * ty);
		// Positive angles turn counterclockwise: (1, 0) rotated by 90 gives about (0, 1).
		v.y = (cos * ty) + (sin * tx);
		
        return v;
    }

	public static Quaternion GetRotation2D(this Vector3 v)
	{
		// Turns the +X axis toward v: (0, 1) gives 90 degrees and (-1, 0) gives 180.
		return Quaternion.Euler(0, 0, Mathf.Atan2(v.y, v.x)* Mathf.Rad2Deg);
	}

	public static float GetAngle2D(this Vector3 v)
	{
		return Mathf.Atan2(v.y, v.x)* Mathf.Rad2Deg;
	}
	
}
