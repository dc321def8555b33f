/*
 * Each frame sets this object's local Y scale from the parent's Z rotation, keeping X and Z at 1.
 */
using UnityEngine;

public class ScaleWing : MonoBehaviour 
{	
	
	public GameObject parent;

	private float rotZ;
	
	void Start () 
	{
				
	}
	
	void Update()
	{	
		rotZ = parent.transform.eulerAngles.z;
		float scale = getScale(rotZ);		
		
		transform.localScale = new Vector3(1.0f, scale, 1.0f);
	}	
	
	/// <summary>
	/// The scale follows a triangle wave over each 90 degrees: 45 gives 0.5 + 45 * 0.0055 = 0.7475,
	/// 135 gives 1.0 - 45 * 0.0055 = 0.7525, and exactly 0 keeps 0.5.
	/// </summary>
	public float getScale(float rotation)
	{	
		float s = 0.5f;
		
		if(rotation > 0f && rotation <= 90f)
			s = 0.5f + rotation * 0.0055f;
		if(rotation > 90f && rotation <= 180f)
		{
			rotation -= 90f;
			s = 1.0f - rotation * 0.0055f;
		}
		if(rotation > 180f && rotation <= 270f)
		{
			rotation -= 180f;
			s = 0.5f + rotation * 0.0055f;
		}
		if(rotation > 270f && rotation <= 360f)
		{
			rotation -= 270f;
			s = 1.0f - rotation * 0.0055f;
		}
		return s;
	}
}
