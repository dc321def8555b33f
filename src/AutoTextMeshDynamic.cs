/*
 * Recomputes the inherited text sizing whenever the object has moved more than DeltaEpsilon since
 * the last recompute, measured first from the origin.
 */
using UnityEngine;

public class AutoTextMeshDynamic : AutoTextMesh { 
    public float DeltaEpsilon;

    Vector3 m_last_position = new Vector3(0f, 0f, 0f);

    void Update()
    {
        Vector3 pos =  gameObject.transform.position;
        if ((pos - m_last_position).magnitude > DeltaEpsilon)
        {
            m_last_position = pos;
            UpdateDimension();
        }
    }
}
