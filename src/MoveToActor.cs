/*
 * Moves this object toward the local player's predicted position once the player comes within
 * Range, then keeps following, keeping its own z.
 */
using UnityEngine;

public class MoveToActor : MonoBehaviour
{
	public float Range;
	public float Speed;
	public float ConstantSpeed;

	private Transform m_player_transform;
	private Transform m_my_transform;
	private bool m_follow;
	private ActorController m_actor;

	// Use this for initialization
	void Start ()
	{

		m_actor = SingletonController<AIController>.Instance.GetLocalPlayer();
		m_player_transform = m_actor.gameObject.transform;
		m_my_transform = gameObject.transform;
	}

	void FixedUpdate ()
	{
		LogicUpdate(TimeExtension.gameDelta);
	}

	void LogicUpdate(float delta_time)
	{
		Vector3 vec = m_player_transform.position - m_my_transform.position;

		if (m_follow) 
		{
			float yf = Mathf.Clamp01 (vec.magnitude / Range);

            // Speed falls with distance: Range 10 at distance 5 gives 1 - 0.25 + ConstantSpeed;
            // with ConstantSpeed 0 and Speed 4 that is 3 units per second, plus 1 from the added
            // delta_time.
            yf = 1.0f - yf * yf + ConstantSpeed;

			Vector3 next_pos = Vector3.MoveTowards (m_my_transform.position, m_actor.ComputeVelocityPosition(delta_time), yf * Speed * delta_time + delta_time);

			next_pos.z = m_my_transform.position.z;
			m_my_transform.position = next_pos;
		} 
		else 
		{
			m_follow = vec.magnitude < Range;
		}
	}

	public void FollowActor()
	{
		m_follow = true;
	}
}
