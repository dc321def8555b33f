/*
 * A looping shake that produces a camera offset rather than moving anything itself: each pass
 * scales a random 2D offset by the curve value, and GetOffset exposes the result. Every repeated
 * pass picks a new offset. When the loops run out, the offset returns to zero and the timer is
 * reset.
 */
using UnityEngine;

public class CameraShakeAnim : AnimBaseLoop 
{
    public float Intensity;
    /// <summary>
    /// The offset at the current curve value, as returned by GetOffset.
    /// </summary>
    Vector3 m_current_position = new Vector3(0.0f, 0.0f, 0.0f);
    /// <summary>
    /// The random offset for the current pass, drawn from RandFloat(-Intensity, Intensity) on both
    /// axes.
    /// </summary>
    Vector3 m_offset_position = new Vector3(0.0f, 0.0f, 0.0f);

    public Vector3 GetOffset()
    {
        return m_current_position;
    }

    protected override void onUpdate(float ind)
    {
        base.onUpdate(ind);
        m_current_position = m_offset_position * ind;
    }

    protected override void onBegin()
    {
        // generate first offset
        base.onBegin();
        float ofx = SingletonController<InputController>.Instance.RandFloat(-Intensity, Intensity);
        float ofy = SingletonController<InputController>.Instance.RandFloat(-Intensity, Intensity);

        m_offset_position = new Vector3(ofx, ofy, 0.0f);
    }

    protected override bool onLoop()
    {
        bool retVal = base.onLoop();
        if (retVal)
        {
            Randomize();
        }
        else
        {
            // Zeroing both vectors makes GetOffset return zero once the shake ends.
            m_offset_position = new Vector3(0.0f, 0.0f, 0.0f);
            m_current_position = m_offset_position;
            // After the first start, ResetTimer skips the delay and reapplies curve time 0 with
            // the zeroed offset.
            ResetTimer();
        }
        return retVal;
    }

    private void Randomize()
    {
        float ofx = SingletonController<InputController>.Instance.RandFloat(-Intensity, Intensity);
        float ofy = SingletonController<InputController>.Instance.RandFloat(-Intensity, Intensity);

        m_offset_position = new Vector3(ofx, ofy, 0.0f);
    }
}
