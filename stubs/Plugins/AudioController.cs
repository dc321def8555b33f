// Stand-in for the audio toolkit's AudioController: the music playlist start and the music
// volume, reported on the console. No sound is played.
using System;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	public static bool IsPlaylistPlaying { get; private set; }
	public float Volume = 1f;

	public static void PlayMusicPlaylist()
	{
		IsPlaylistPlaying = true;
		Console.WriteLine("[audio] music playlist started");
	}
}
