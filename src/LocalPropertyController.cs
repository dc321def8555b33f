/*
 * Binds the SetFloat delegate to a named shader property on the renderer's material. SetFloat
 * starts as a handler that asserts, and a real setter replaces it only when the material has the
 * property and UniformType is float. The component then disables itself.
 */
using UnityEngine;

public class PropertyMap
{

}

public class LocalPropertyController : MonoBehaviour {

	public UniformTypes UniformType;
	public string 		UniformName;
	
	public bool SetInvisibleOnZero;

	public tdVoidFloat SetFloat;

	protected Material 	m_target_material;

	protected int		m_property_id;
	
	virtual protected void Awake()
	{
		DetectMaterialProperty();
		enabled = false;
	}

	protected void DetectMaterialProperty()
	{
		m_target_material = null;
		m_property_id = -1;
		MeshRenderer mesh = GetComponent<MeshRenderer>();
		
		if(mesh != null)
		{
			m_target_material = mesh.material;
		}

		// When both renderers are present, the SpriteRenderer material wins because it is read
		// second.
		SpriteRenderer srenderer = GetComponent<SpriteRenderer>();
		if(srenderer != null)
		{
			m_target_material = srenderer.material;
		}

		dbg.assert (m_target_material!=null,"Shader controller init failed!");

		CleanDelegates();

		if(m_target_material.HasProperty(UniformName))
		{
			m_property_id = Shader.PropertyToID(UniformName);

			switch(UniformType)
			{
				case UniformTypes.kUniformFloat:
					SetFloat-=FakeSetFloat;
					if(SetInvisibleOnZero)
					{
						SetFloat+=RealSetFloatEnable;
					}
					else
					{
						SetFloat+=RealSetFloat;
					}
					break;
			}
		
		}
	}
	
	protected void CleanDelegates()
	{
		// Removing all three handlers first keeps repeated calls from stacking duplicates, so
		// exactly one FakeSetFloat remains.
		SetFloat-=FakeSetFloat;
		SetFloat-=RealSetFloat;
		SetFloat-=RealSetFloatEnable;
		SetFloat+=FakeSetFloat;
	}
	
	void FakeSetFloat(float f)
	{
		dbg.assert(false,"Property is not float");
	}
	void RealSetFloat(float f)
	{
		m_target_material.SetFloat(m_property_id,f);
	}
	
	void RealSetFloatEnable(float f)
	{
		m_target_material.SetFloat(m_property_id,f);
		// Values at or below float.Epsilon hide the renderer: 0 hides it, 0.5 shows it.
		gameObject.renderer.enabled =  f > float.Epsilon;
	}
	
}
