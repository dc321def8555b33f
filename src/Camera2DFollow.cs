/*
 * After each frame's updates, copies the main camera's x and y onto this object and keeps its own
 * depth.
 */
using UnityEngine;


	
	public class Camera2DFollow : MonoBehaviour {		

		void LateUpdate () {
		var cameraPosition = Camera.main.transform.position;
			cameraPosition.z = gameObject.transform.position.z;
		    gameObject.transform.position = cameraPosition;
		}
	}
