// Stand-in for the audio toolkit's AudioController: the music playlist start, reported as an
// "[audio]" console line, and the music volume that the game sets. No sound is played.
using System;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	public float Volume = 1f;

	public static void PlayMusicPlaylist()
	{
		Console.WriteLine("[audio] music playlist started");
	}
}
