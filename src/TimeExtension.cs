/*
 * A shared static pause flag, time steps and speed factor for game code.
 */
using UnityEngine;


public static class TimeExtension 
{
	public static bool isPaused;
	public static float gameDelta = 0.04f;
	public static float gameDeltaFixed = 0.04f;
	public static float gameSpeed = 1.0f;
}
