/*
 * Grows the local scale from the scale captured at begin by DeltaScale times the curve value.
 */
using UnityEngine;

public class AnimScale : AnimBase 
{
    public Vector3 DeltaScale;

    Vector3 m_last_scale;

    protected override void onUpdate(float ind)
    {
        gameObject.transform.localScale = m_last_scale + DeltaScale * ind;
    }

    protected override void onBegin()
    {
        m_last_scale = gameObject.transform.localScale;
    }
}
