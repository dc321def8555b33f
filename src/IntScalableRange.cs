/*
 * Maps a 0 to 1 input through an AnimationCurve onto the integer range MinValue to MaxValue. It
 * caches the scaled offset and calls setDirty only when that offset changes. The Evaluate
 * overrides add MinValue, clamp and pass the result to the base iScale. Example: with MinValue 10,
 * MaxValue 50 and a curve value of 0.25, the offset is 10 and the int result is 20 before the base
 * call.
 */
using UnityEngine;

[System.Serializable]
public class IntScalableRange : iScale
{	
	public int MinValue = 0; 
	public int MaxValue = 100; 
	public AnimationCurve Curve = new AnimationCurve( new Keyframe[] {new Keyframe(0,0,0,1), new Keyframe(1,1,1,0)} );
	float m_cache_value = 0;

	public IntScalableRange() {
		m_cache_value = MinValue;
	}

	public int Calculate(float v){
		float new_value = Curve.Evaluate(v);
		float r = (MaxValue - MinValue) * new_value;

		if(Mathf.Abs(m_cache_value- r) > float.Epsilon) {
			m_cache_value = r;
			setDirty();
		}
		
		return Evaluate(MinValue);
	}

	public override int Evaluate(int old_value)	{
		return base.Evaluate(Mathf.Clamp(Mathf.RoundToInt(m_cache_value) + MinValue, MinValue, MaxValue) );
	}
	public override float Evaluate(float old_value)	{
		var r = m_cache_value + MinValue;
		return base.Evaluate(Mathf.Clamp(r, MinValue, MaxValue) );
	}
}
