/*
 * A looping fade of a SpriteRenderer color from its color at begin toward TargetColor along the
 * curve; without a renderer the animation disables itself.
 */
using UnityEngine;

public class AnimSpriteColor : AnimBaseLoop 
{
    public Color TargetColor;
    Color m_original_color;
    SpriteRenderer m_sprite_renderer;

    protected override void onUpdate(float ind)
    {
        base.onUpdate(ind);
        m_sprite_renderer.color = Color.Lerp(m_original_color, TargetColor, ind);
    }

    protected override void onBegin()
    {
        // The loop count is set before the renderer check, even when the component then turns
        // itself off.
        base.onBegin();
        m_sprite_renderer = GetComponent<SpriteRenderer>();
        if (m_sprite_renderer == null)
        {
            enabled = false;
            return;
        }
        // The original color is read once, so each loop fades from the same starting color.
        m_original_color = m_sprite_renderer.color;
    }
}
