/*
 * Pulls this body toward the local player, whose transform is cached once in Start, on each
 * physics step while the player is within Range.
 */
using UnityEngine;

public class PlayerAttractor : MonoBehaviour {

    public float Range;
    public float ForceOverRange;

    Transform m_player_transform;
    Transform m_my_transform;
    Rigidbody2D m_body;
	
    // Use this for initialization
	void Start () 
    {
        var player = SingletonController<AIController>.Instance.GetLocalPlayer();
        m_player_transform = player.gameObject.transform;
        m_my_transform = gameObject.transform;
        m_body = gameObject.rigidbody2D;
	}
	
	void FixedUpdate () 
    {
        LogicUpdate(TimeExtension.gameDelta);
	}

    void LogicUpdate(float delta_time)
    {
        Vector3 dir = m_player_transform.position - m_my_transform.position;
        if (dir.magnitude < Range)
        {
            // The offset is not normalized, so the force magnitude is
            // d*(1-d/Range)*ForceOverRange. It is zero at contact and at the edge; with Range 4
            // and d 2 it equals ForceOverRange.
            float multiplier = (1f - dir.magnitude / Range) * ForceOverRange;
            m_body.AddForce(new Vector2(dir.x * multiplier, dir.y * multiplier));
        }
    }
}
