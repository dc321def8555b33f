/*
 * A hook that AnimBase calls when a pass ends, if its Callback flag is set; the default does
 * nothing.
 */
using UnityEngine;

public class AnimCallback : MonoBehaviour 
{
    void Awake()
    {
        enabled = false;
    }

    public virtual void OnAnimEnd()
    {
    }
}
