/*
 * Smooths a transform between two positions over several update calls. setFixed starts a new
 * segment from the previous target, and update advances a timer by a fixed step and lerps by the
 * clamped result. resetTimer chooses that step from the ratio of the fixed game step to the frame
 * time.
 */
using UnityEngine;

public class PositionInterpolator
{
	Vector3 m_old_position;
	Vector3 m_new_position;
	
	Transform m_target_transform;
	
	float m_timer;
	float m_time_step;

	public PositionInterpolator(Transform t)
	{
		m_target_transform = t;
		m_old_position = t.position;
		m_new_position = t.position;
		m_timer = 0;
		m_time_step = Time.deltaTime/TimeExtension.gameDeltaFixed;
	}

	public float update()
	{
		m_timer += m_time_step;
		
		float t = Mathf.Clamp01(m_timer);
		
		m_target_transform.position = Vector3.Lerp(m_old_position,m_new_position,t);
		
		return t;
	}
	
	public float update(Vector3 offset)
	{
		m_timer += m_time_step;
		
		float t = Mathf.Clamp01(m_timer);
		
		m_target_transform.position = Vector3.Lerp(m_old_position,m_new_position,t) + offset;
		
		return t;
	}
	
	
	public void setPosition(Vector3 pos)
	{
		m_new_position = pos;
	}
	
	public void setFixed(Vector3 position)
	{
		m_old_position = m_new_position;
		m_new_position = position;
		m_target_transform.position = m_old_position;
		resetTimer();
	}
	
	public void setInstant(Vector3 position)
	{
		m_target_transform.position = position;
		m_old_position = position;
		m_new_position = position;
		resetTimer();
	}
	
	public Vector3 getPosition()
	{
		return m_new_position;
	}
	
	public void terminate()
	{
		m_old_position = m_new_position;
		resetTimer();
	}
	
	private void resetTimer()
	{
		m_timer = 0;
		if(Time.deltaTime > float.Epsilon)
		{
			// If RoundToClampInt returns 4 here, the step is 0.25 and t reaches 1 after four
			// update calls; a zero frame time uses 0.5, which takes two calls.
			float rapport = TimeExtension.gameDeltaFixed/Time.deltaTime;
			
			m_time_step =1.0f/NumberExtension.RoundToClampInt(rapport,1,10);
		}
		else
		{
			m_time_step =0.5f;
		}
	}
}
