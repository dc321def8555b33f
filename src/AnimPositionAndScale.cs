/*
 * Offsets both world position and local scale from the values captured at begin, each by its delta
 * times the curve value.
 */
using UnityEngine;

public class AnimPositionAndScale : AnimBase 
{
    public Vector3 DeltaPosition;
    public Vector3 DeltaScale;

    Vector3 m_start_position;
    Vector3 m_last_scale;

    protected override void onUpdate(float ind)
    {
        gameObject.transform.position = m_start_position + DeltaPosition * ind;
        gameObject.transform.localScale = m_last_scale + DeltaScale * ind;

    }

    protected override void onBegin()
    {
        m_start_position = gameObject.transform.position;
        // The captured values serve as the base for every later update.
        m_last_scale = gameObject.transform.localScale;
    }
}
