/*
 * Sizes a TextMesh so that its world height follows the main orthographic camera while its font
 * size follows the screen's pixel height. It also mirrors text, size and a tinted color onto an
 * optional shadow TextMesh, taken from the first child that has one. Awake caches both meshes
 * before OnEnable calls UpdateDimension, and SetText and SetColor keep the shadow in step.
 */
using UnityEngine;

public class AutoTextMesh : MonoBehaviour {

	public float TargetSize;
    public Color ShadowColorMultiply;
    public Color ShadowColorAdd;

	private TextMesh m_text_mesh;
    private TextMesh m_text_shadow;

	// Use this for initialization
	void Awake () 
	{
		m_text_mesh = GetComponent<TextMesh>();

        int childCount = gameObject.transform.childCount;

        if (childCount > 0)
        {
            for (int i = 0; i < childCount; ++i)
            {
                m_text_shadow = gameObject.transform.GetChild(i).GetComponent<TextMesh>();
                if (m_text_shadow != null)
                {
                    m_text_shadow.color = m_text_mesh.color * ShadowColorMultiply + ShadowColorAdd;
                    break;
                }
            }
        }
        else
            m_text_shadow = null;
	}

    void OnEnable()
    {
        UpdateDimension();
    }

    void AutoCorrect(int height, float camera_world_height)
    {
        dbg.assert(m_text_mesh != null);

        // fontSize scales with pixels and characterSize divides that back out, so their product is
        // always char_size * 10. With TargetSize 0.05, Screen.height 800 and orthographicSize 5,
        // size is 40 and char_size is 0.5; if fontSize comes out 40, characterSize is 0.125.
        float size = TargetSize * height;
        float char_size = TargetSize * camera_world_height;

        const int minSize = 0;
        const int maxSize = 1000;
        int cm_size = size.RoundToClampInt(minSize, maxSize);

        m_text_mesh.fontSize = cm_size;
        m_text_mesh.characterSize = char_size * 10f / cm_size;

        if (m_text_shadow != null)
        {
            m_text_shadow.fontSize = m_text_mesh.fontSize;
            m_text_shadow.characterSize = m_text_mesh.characterSize;
        }
    }
	
	public void UpdateDimension()
	{
        int windowHeight = Screen.height;
        float camHeight = Camera.main.orthographicSize;

        AutoCorrect(windowHeight, camHeight * 2f);
	}

    public void SetText(string txt)
    {
        m_text_mesh.text = txt;
        if (m_text_shadow != null)
        {
            m_text_shadow.text = txt;
        }
    }
    
    public void SetColor(Color c)
    {
        m_text_mesh.color = c;
        if (m_text_shadow != null)
        {
            m_text_shadow.color = c * ShadowColorMultiply + ShadowColorAdd;
        }
    }
    
    public Color GetColor()
    {
        return m_text_mesh.color;
    }
}
