/*
 * Tilts this object around its local z axis by how far the owning actor's rotation is from zero,
 * keeping the other starting local angles.
 */
using UnityEngine;

public class ActorMeshRoll : MonoBehaviour
{
    //serialized
    public GameObject Entity;

    //non serialized
    private ActorController m_controller;
    private Vector3 m_original_rotation;

	// Use this for initialization
	void Awake ()
    {
        if (Entity == null)
        {
            ActorController con = gameObject.FindComponentUp<ActorController>();
            if (con == null)
            {
                // With no Entity and no ActorController found up the hierarchy, the roll stays
                // off.
                enabled = false;
                return;
            } else
                Entity = con.gameObject;
            m_controller = con;
        } else
            m_controller = Entity.GetComponent<ActorController>();

        m_original_rotation = gameObject.transform.localRotation.eulerAngles;
	}
	
	// Update is called once per frame
	void FixedUpdate ()
    {
        float entity_rotation = m_controller.GetRotation();
        Vector3 rot = m_original_rotation;
        // Both directions give the same tilt: a rotation of 350 or of 10 yields z = -10.
        rot.z = -Mathf.Abs(Mathf.DeltaAngle(entity_rotation, 0));
        gameObject.transform.localRotation = Quaternion.Euler(rot);
	}
}
