/*
 * Fades the color of an AutoTextMesh from the color it had when the animation began toward
 * TargetColor, following the AnimBase curve.
 */
using UnityEngine;

public class AnimAutoTextMeshColor : AnimBase 
{
    public Color TargetColor;
    Color m_original_color;
    AutoTextMesh m_text_mesh;

    protected override void onUpdate(float ind)
    {
        m_text_mesh.SetColor(Color.Lerp(m_original_color, TargetColor, ind));
    }

    protected override void onBegin()
    {
        m_text_mesh = GetComponent<AutoTextMesh>();
        // Without an AutoTextMesh the animation switches itself off, so onUpdate never runs with a
        // null mesh.
        if (m_text_mesh == null)
        {
            enabled = false;
            return;
        }
        m_original_color = m_text_mesh.GetColor();
    }
}
