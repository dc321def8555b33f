/*
 * Starts the AudioController music playlist when Unity first calls Start on this component.
 */
using UnityEngine;

public class AudioStart : MonoBehaviour
{
    private void Start()
    {
        AudioController.PlayMusicPlaylist();
    }
}
