/*
 * A timed curve animation that waits Delay, then runs for Duration, advanced in FixedUpdate by the
 * game delta. It maps elapsed time onto Curve and passes the value to onUpdate. Subclasses capture
 * their start state in onBegin, which runs once when the delay first ends. At the end of each pass
 * onLoop decides whether to repeat; by default it fires the AnimCallback and disables the
 * component.
 */
using UnityEngine;



public class AnimBase : MonoBehaviour 
{
    [Tooltip("If you have multiple animations you can use the controller to select which animation to play")]
    public int Id;
    public float Delay;
    public bool Callback;

    public AnimationCurve Curve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
    public float Duration = 1;

    float m_timer;
    float m_index;
    float m_total_time;
    AnimCallback m_callback;
    bool m_first_start;

    void Awake()
    {
        if (Callback)
        {
            m_callback = GetComponent<AnimCallback>();
        }

        // Computed once here, so later changes to Duration or Delay do not move the end time.
        m_total_time = Duration + Delay;
        m_index = Curve.Evaluate(0);

        m_first_start = true;
    }

    void OnEnable()
    {
        // While the timer is still inside the delay, enabling does nothing; FixedUpdate calls this
        // again until the delay passes.
        if(m_timer >= Delay)
        {
            if (m_first_start)
            {
                m_first_start = false;
                // The first start only captures state; no onUpdate happens until the next step.
                onBegin();
            }
            else
            {
                EvaluateIndex();
            }
        }
    }

    void OnDisable()
    {
    }

    public void ResetTimer()
    {
        if (m_first_start)
        {
            // Before the first start, the delay is replayed; afterward it is skipped and the pose
            // at curve time 0 is applied at once.
            m_timer = 0;
        }
        else
        {
            m_timer = Delay;
            EvaluateIndex();
        }
    }

    void FixedUpdate()
    {
        float dTime = TimeExtension.gameDelta;
        if (m_timer < Delay)
        {
            m_timer += dTime;
            OnEnable();
        }
        else if (m_timer < m_total_time)
        {
            m_timer += dTime;

            CheckForEndAnim();
        }
    }

    void CheckForEndAnim()
    {
        if (m_timer >= m_total_time)
        {
            // Clamping makes the last update use curve time exactly 1 instead of overshooting.
            m_timer = m_total_time;
            EvaluateIndex();

            // if no loop - enable off, else we keep it on
            if (onLoop())
            {
                // A repeat restarts at the end of the delay, so the delay runs only once.
                m_timer = Delay;
            }
        }
        else
        {
            EvaluateIndex();
        }
    }

    void EvaluateIndex()
    {
        // Example: with Delay 0.5, Duration 2 and a timer at 1.5, the curve is sampled at 0.5.
        float animRatio = (m_timer - Delay)/Duration;
        m_index = Curve.Evaluate(animRatio);
        onUpdate(m_index);
    }

    public float GetIndex()
    {
        return m_index;
    }

    protected virtual void onUpdate(float ind)
    {
    }

    protected virtual void onBegin()
    {
    }

    protected virtual bool onLoop()
    {
        callCallback();
        enabled = false;
        return false;
    }

    protected void callCallback()
    {
        if (m_callback != null)
        {
            m_callback.OnAnimEnd();
        }
    }
}
