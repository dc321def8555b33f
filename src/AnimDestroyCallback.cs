/*
 * At the end of an animation pass, removes its own game object through StateController.Purge.
 */
using UnityEngine;

public class AnimDestroyCallback : AnimCallback 
{
    public override void OnAnimEnd()
    {
        base.OnAnimEnd();
        StateController.Purge(gameObject);
    }
}
