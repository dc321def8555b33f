/*
 * At the end of an animation pass, deactivates its own game object before running the base hook.
 */
using UnityEngine;

public class AnimSetInactiveActiveCallback : AnimCallback 
{
    public override void OnAnimEnd()
    {
        gameObject.SetActive(false);
        base.OnAnimEnd();
    }
}
