/*
 * Rotates the object about z from the angle it had at begin by Angle times the curve value; with
 * the default 360 each pass makes a full turn.
 */
using UnityEngine;

public class AnimRotation2D : AnimBaseLoop 
{
    float m_start_angle;
    public float Angle = 360;

    protected override void onUpdate(float ind)
    {
        base.onUpdate(ind);
        float ang = m_start_angle + Angle * ind;
        gameObject.transform.rotation = Quaternion.Euler(0, 0, ang);
    }

    protected override void onBegin()
    {
        base.onBegin();
        // The captured angle stays fixed, so each loop starts from the same orientation.
        m_start_angle = gameObject.transform.rotation.eulerAngles.z;
    }
}
