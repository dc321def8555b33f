/*
 * Follows a target inherited from FollowGameObject and fades its sprite's alpha in when SetTarget
 * receives an object and out when it receives null.
 */
using UnityEngine;

public class SightController : FollowGameObject {

    public float FadeSpeed;
    private float m_fade;
    private float m_fade_target;
    private SpriteRenderer m_spr;

    public override void Awake()
    {
        base.Awake();
        m_fade = 0f;
        m_fade_target = 0f;
        m_spr = this.gameObject.GetComponent<SpriteRenderer>();
    }

    public void SetTarget(GameObject o)
    {
        this.Target = o;
        if (o == null)
        {
            FadeOut();
        }
        else
        {
            FadeIn();
        }
    }

    private void FadeIn()
    {
        m_fade_target = 1f;
    }

    private void FadeOut()
    {
        m_fade_target = 0;
    }

    private void Update ()
    {
        float delta = Time.deltaTime;
        // Alpha moves at FadeSpeed per second of scaled time, so a FadeSpeed of 2 completes a full
        // fade in 0.5 seconds; after Awake the fade starts from transparent.
        m_fade = Mathf.MoveTowards(m_fade, m_fade_target, delta * FadeSpeed);

        Color cl = m_spr.color;
        cl.a = m_fade;
        m_spr.color = cl;
    }
}
