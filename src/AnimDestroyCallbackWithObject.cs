/*
 * At the end of an animation pass, spawns InstanceObject as an effect at this object's position
 * and rotation, then removes this object.
 */
using UnityEngine;


public class AnimDestroyCallbackWithObject : AnimDestroyCallback 
{
    public GameObject InstanceObject;

    public override void OnAnimEnd()
    {
        SingletonController<VFXManager>.Instance.CreateEffect(InstanceObject, gameObject.transform.position, gameObject.transform.rotation);

        // The effect is created first, while this object's transform is still available.
        base.OnAnimEnd();
    }
}
