/*
 * Collects every AnimBase on the object and switches them on or off by Id, so one object can hold
 * several animations and play a chosen one.
 */
using UnityEngine;

public class AnimController : MonoBehaviour 
{
    AnimBase[] m_animations;

    void Awake()
    {
        m_animations = gameObject.GetComponents<AnimBase>();
        // Every animation starts disabled, so none plays until one is selected.
        StopAll();
        enabled = false;
    }

    public void ResetSingleAnim(int index)
    {
        foreach (AnimBase anim in m_animations)
        {
            // Every timer is reset, not only the selected one, before matching Ids are enabled.
            anim.ResetTimer();
            anim.enabled = (anim.Id == index);
        }
    }

    /// <summary>
    /// Enables matching animations without resetting their timers, so they resume where they were.
    /// </summary>
    public void SetSingleAnim(int index)
    {
        foreach (AnimBase anim in m_animations)
        {
            anim.enabled = (anim.Id == index);
        }
    }

    /// <summary>
    /// Leaves animations with other Ids as they are; every animation with a matching Id is enabled.
    /// </summary>
    public void StartAnim(int index)
    {
        foreach (AnimBase anim in m_animations)
        {
            if (anim.Id == index)
            {
                anim.enabled = true;
            }
        }
    }

    public void StopAll()
    {
        foreach (AnimBase anim in m_animations)
        {
            anim.enabled = false;
        }
    }
}
