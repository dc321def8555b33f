/*
 * Fades a TextMesh color from its color at begin toward TargetColor along the curve, disabling
 * itself when there is no TextMesh.
 */
using UnityEngine;

public class AnimTextMeshColor : AnimBase 
{
    public Color TargetColor;
    Color m_original_color;
    TextMesh m_text_mesh;

    protected override void onUpdate(float ind)
    {
        m_text_mesh.color = Color.Lerp(m_original_color, TargetColor, ind);
    }

    protected override void onBegin()
    {
        m_text_mesh = GetComponent<TextMesh>();
        if (m_text_mesh == null)
        {
            enabled = false;
            return;
        }
        // The starting color is captured once and reused for every update.
        m_original_color = m_text_mesh.color;
    }
}
