/*
 * Sets the attached audio volume from the saved effects volume, then disables itself.
 */
using UnityEngine;

public class AudioSourceVolumeController : MonoBehaviour {


	void Awake () {
		if(audio != null)
		{
			audio.volume = PlayerPrefs.GetFloat("sfxvolume",1.0f);
		}

		enabled = false;
	}
}
