/*
 * Extends AnimBase so a pass repeats LoopCount more times before the base end handling stops it,
 * firing the callback at the end of every pass.
 */
using UnityEngine;

public class AnimBaseLoop : AnimBase 
{
    int m_loop_count;
    public int LoopCount = int.MaxValue;

    protected override void onBegin()
    {
        base.onBegin();
        m_loop_count = LoopCount;
    }

    protected override bool onLoop()
    {
        // Example: with LoopCount 3 this returns true three times, so the animation plays four
        // passes before stopping.
        if (m_loop_count-- > 0)
        {
            callCallback();
            return true;
        }

        // The count is refilled before stopping, so a later run loops the full number again.
        ResetLoops();
        return base.onLoop();
    }

    public void ResetLoops()
    {
        m_loop_count = LoopCount;
    }
}
