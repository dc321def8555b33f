/*
 * Keeps one arrow object per tracked target, and each UpdateAll call places every arrow near the
 * view's edge, pointing at its target. AddObject, RemoveObject and Clean create and purge arrows
 * in the shared list of target–arrow pairs that UpdateAll walks.
 */
using UnityEngine;

public class TargetArrowSystem
{
	GameObject m_arrow_prefab;
	Vector3 m_position;
	Vector3 m_camera_size = new Vector3();
	float m_size;

	cVector<Pair<GameObject, GameObject>> m_objects = new cVector<Pair<GameObject, GameObject>>();

	public TargetArrowSystem(GameObject arrow)
	{
		m_arrow_prefab = arrow;
		m_position = arrow.transform.position;
		m_size = arrow.renderer.bounds.size.magnitude*0.5f;
	}

	public void AddObject(GameObject o)
	{
		var t = m_objects.find( (f) =>
		{
			return f.first == o;
		} );

		// find returns size when no pair matches, so a target that is already tracked gets no
		// second arrow.
		if(t >= m_objects.size)
		{
			GameObject spawned = (StateController.CreateNoOffset(m_arrow_prefab, m_position, Quaternion.identity)) as GameObject;
			m_objects.push_back(new Pair<GameObject, GameObject>(o, spawned));
		}
	}

	public void RemoveObject(GameObject o)
	{
		var t = m_objects.find( (f) =>
		                       {
			return f.first == o;
		} );
		
		if(t < m_objects.size)
		{
			StateController.Purge(m_objects.pop(t).second);
		}
	}

	public void Clean()
	{
		while(m_objects.size > 0)
		{
			StateController.Purge(m_objects.pop_back().second);
		}
		m_objects.clear();
	}

	public void UpdateAll()
	{
		var cam_pos = Camera.main.transform.position;
		m_camera_size.Set(Camera.main.aspect*Camera.main.orthographicSize, Camera.main.orthographicSize, 0);

		for(int i = 0; i < m_objects.size; i++)
		{
			var pair = m_objects.at(i);

			float xd = pair.first.transform.position.x - cam_pos.x;
			float yd = pair.first.transform.position.y - cam_pos.y;

			var arrow = pair.second;

			var d = Vector3.Normalize(new Vector3(xd,yd,0));
			var r = VectorExtensions.GetRotation2D(d);
			// The arrow sits on an ellipse inside the view, moved inward by m_size, which is half
			// the arrow's diagonal. With half-extents of 8 by 5 and a target straight to the
			// right, x = cam.x + 8 - m_size.
			d.x = d.x * m_camera_size.x - d.x * m_size + cam_pos.x;
			d.y = d.y * m_camera_size.y - d.y * m_size + cam_pos.y;
			d.z = m_position.z;

			arrow.transform.position = d;
			arrow.transform.rotation = r;

		}
	}
}
