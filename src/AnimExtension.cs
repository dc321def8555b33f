/*
 * An extension that enables every AnimBase on a behaviour's game object and returns how many there
 * are.
 */
using UnityEngine;


public static class AnimExtension 
{
    public static int EnableAllAnimations(this MonoBehaviour bvh)
    {
        AnimBase[] animations = bvh.gameObject.GetComponents<AnimBase>();
        foreach (AnimBase anim in animations)
        {
            anim.enabled = true;
        }
        return animations.Length;
    }
}
