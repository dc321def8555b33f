/*
 * A looping variant of AnimPosition: every pass restarts from the same origin captured on first
 * start, offset by DeltaPosition times the curve value.
 */
using UnityEngine;

public class AnimPositionLoop : AnimBaseLoop 
{
    public Vector3 DeltaPosition;
    Vector3 m_start_position;

    protected override void onUpdate(float ind)
    {
        base.onUpdate(ind);
        gameObject.transform.position = m_start_position + DeltaPosition * ind;
    }

    protected override void onBegin()
    {
        base.onBegin();
        // onBegin runs once, so loops do not pile up the offset.
        m_start_position = gameObject.transform.position;
    }
}
