/*
 * Applies an impulse as a force divided by gameDeltaFixed, so impulse (2, 0) becomes force (50,
 * 0).
 */
using UnityEngine;

public static class PhysicsExtension
{
	public static void AddImpulse(this Rigidbody2D b, float x, float y)
	{
		b.AddForce(new Vector2(x, y)/TimeExtension.gameDeltaFixed); 
	}
	
	public static void AddImpulse(this Rigidbody2D b, Vector2 xy)
	{
		b.AddForce(xy/TimeExtension.gameDeltaFixed); 
	}
}
