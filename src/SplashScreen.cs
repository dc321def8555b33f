/*
 * A component whose public splashEnd method has an empty body, so calling it does nothing.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {
	
	public void splashEnd()
	{
	}
}
