/*
 * Sets localScale to Scale times the curve value, an absolute scale that ignores the starting
 * size.
 */
using UnityEngine;

public class AnimGlobalScale : AnimBase 
{
    public Vector3 Scale;

    protected override void onUpdate(float ind)
    {
        gameObject.transform.localScale = Scale * ind;
    }
}
