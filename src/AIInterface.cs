/*
 * A base component for enemy AI that steers its ActorController toward a point and tracks two
 * flags: whether the actor is within CloseDistance of that point and whether it has died. It
 * starts disabled in Awake and is switched on elsewhere. The dead flag is set when the health
 * component reports a kill and cleared again in StartGame.
 */
using UnityEngine;

// Generic interface to handle AI timings
public class AIInterface : MonoBehaviour
{
    protected ActorController m_controller;
    protected ActorHealthComponent m_health;

    public float CloseDistance;
    public int AiId;

    protected bool m_is_in_range;
    protected bool m_is_dead;

    protected virtual void Awake()
    {
        // The controller is required; the health component is optional and only hooked when
        // present.
        m_controller = gameObject.GetComponent<ActorController>();
        dbg.assert(m_controller != null, "Ai component needs actor controller!");
        m_health = gameObject.GetComponent<ActorHealthComponent>();
        if (m_health != null)
        {
            m_health.OnKillDelegate += OnKill;
        }

        // The component starts disabled, and the code that enables it owns the decision of when
        // the AI runs.
        enabled = false;
        m_is_in_range = false;
        m_is_dead = false;
    }

    protected void setInRange(bool r)
    {
        m_is_in_range = r;
    }

    protected float MoveToPosition(Vector3 targetPosition)
    {
        Vector3 position = m_controller.GetPosition();
        Vector3 deltaPosition = targetPosition - position;
        // In range means strictly closer than CloseDistance.
        setInRange(deltaPosition.magnitude < CloseDistance);

        Vector3 currentHeading = m_controller.ComputeVelocityVector();
        // The velocity vector is not normalized, so the returned dot grows with speed as well as
        // with alignment; it is positive when moving toward the target.
        float dot = Vector3.Dot(deltaPosition.normalized, currentHeading);
        // Signed shortest turn in degrees from the current heading to the target direction, which
        // MoveToAngle then receives.
        float angle = Mathf.DeltaAngle(currentHeading.GetAngle2D(), deltaPosition.normalized.GetAngle2D());

        m_controller.MoveToAngle(angle);
        return dot;
    }

    /// <summary>
    /// The body matches MoveToPosition and uses the full 2D offset.
    /// </summary>
    protected float MoveToPositionByX(Vector3 targetPosition)
    {
        Vector3 position = m_controller.GetPosition();
        Vector3 deltaPosition = targetPosition - position;
        setInRange(deltaPosition.magnitude < CloseDistance);

        Vector3 currentHeading = m_controller.ComputeVelocityVector();
        float dot = Vector3.Dot(deltaPosition.normalized, currentHeading);
        float angle = Mathf.DeltaAngle(currentHeading.GetAngle2D(), deltaPosition.normalized.GetAngle2D());

        m_controller.MoveToAngle(angle);
        return dot;
    }

    public bool isInRange()
    {
        return m_is_in_range;
    }

    public bool isDead()
    {
        return m_is_dead;
    }

    public virtual void StartGame(uint Session, GameStates old_state, GameStates new_state)
    {
        m_is_dead = false;
    }

    private void OnKill(ActorController by_unit, Vector3 at_position)
    {
        m_is_dead = true;
    }
}
