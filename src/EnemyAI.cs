/*
 * Enemy steering state machine, run from FixedUpdate once StartGame has picked the local player as
 * target and enabled it. In the idle state it roams around a destination stored relative to the
 * target and counts down an attack timer while the target is in its sight cone. When that timer is
 * spent it switches to attack-idle, chases a point ahead of the target with weapons on, and falls
 * back to idle as soon as sight is lost. Formation states move along x only, or fly until close
 * enough to the target and then attack; a hit during formation sends every AI sharing its AiId
 * into attack.
 */
using UnityEngine;

public class EnemyAI : AIInterface
{

    //serialized variables
    public float ForwardFollowDistance;//how far forward it follow player
    public float VisualSightAngle; //how wide an angle from where I'm looking, I can see
    public EnemyAiState AiState;//state in which enemy is
    public float MinPatrolHeight;
    public float MaxPatrolHeight;
    public float PatrolIntervalDistance;//distance one way patrolling (from current player postionX)
    public float TimeToEnterAttack;
    public float TimeToCalculateIdleDestination;
    public int ChanceToSelectPlayerAsTarget;
    public float DistanceToBreakFormation;

    //non-serialized variables

    /// <summary>
    /// Reference to the actor we target
    /// </summary>
    private ActorController m_target;
    private float m_enter_attack_timer;
    private float m_idle_timer;

    private Vector2 m_target_destination = new Vector2();
    /// <summary>
    /// This function is called when the script is loaded
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (m_controller.IsStationary)
            Debug.LogWarning("AI controller is attached to stationary actor!");

        // Clamped so it works as a percentage against the roll from RandInt(1, 100) in
        // ComputeDestination.
        ChanceToSelectPlayerAsTarget = ChanceToSelectPlayerAsTarget.Clamp(0, 100);

        // From here on VisualSightAngle holds the cosine of half the cone, not degrees: 90 becomes
        // cos 45°, about 0.707, and the value returned by MoveToPosition must exceed it for the
        // target to count as seen.
        VisualSightAngle = Mathf.Cos(VisualSightAngle * 0.5f * Mathf.Deg2Rad);

        //by default we disable enemy AI
        enabled = false;

        // kNoAiState marks an enemy that has not started; StartGame only sets up state, timer and
        // destination while it is still set, and PerformUpdate asserts on it.
        AiState = EnemyAiState.kNoAiState;

        m_health.OnHitDelegate += OnHit;
        m_health.OnKillDelegate += OnKill;
    }

    /// <summary>
    /// This function is called before first Update call
    /// </summary>
    void Start()
    {
        CloseDistance = Mathf.Abs(CloseDistance);
    }

    void FixedUpdate()
    {
        PerformUpdate(TimeExtension.gameDelta);
    }

    public void ComputeDestination(AIDestinations dst, bool with_random = true, float x_offset = 0.0f)
    {
        m_idle_timer = TimeToCalculateIdleDestination;
        setInRange(false);

        int r = SingletonController<InputController>.Instance.RandInt(1, 100);
        // With a chance of 30, any roll below 30 replaces the requested destination with one level
        // with the target; with_random false turns this off.
        if (r < ChanceToSelectPlayerAsTarget && with_random)
            dst = AIDestinations.kTargetDestination;
        switch (dst)
        {
            // x values are offsets added to the target's x in GetDestination, while y is absolute;
            // the up destination lies CloseDistance + 1 above a random height between our own y
            // and MaxPatrolHeight.
            case AIDestinations.kUpDestination:
                m_target_destination.x = x_offset;
                m_target_destination.y = SingletonController<InputController>.Instance.RandFloat(m_controller.GetPosition().y, MaxPatrolHeight) + CloseDistance + 1.0f;
                break;

            case AIDestinations.kLeftDestination:
                m_target_destination.x = -PatrolIntervalDistance + x_offset;
                m_target_destination.y = m_controller.GetPosition().y;
                break;

            case AIDestinations.kRightDestination:
                m_target_destination.x = PatrolIntervalDistance + x_offset;
                m_target_destination.y = m_controller.GetPosition().y;
                break;

            case AIDestinations.kPatrolDestination:
                m_target_destination.x = SingletonController<InputController>.Instance.RandFloat(0, 1f) * PatrolIntervalDistance + x_offset;
                m_target_destination.y = SingletonController<InputController>.Instance.RandFloat(MinPatrolHeight, MaxPatrolHeight);
                break;

            case AIDestinations.kTargetDestination:
                m_target_destination.x = x_offset;
                m_target_destination.y = m_controller.GetPosition().y;
                break;

            default:
                dbg.assert(false, "Invalid AI Destination!");
                break;
        }
    }

    AIDestinations ComputeHorizontalDestination()
    {
        if (m_controller.ComputeVelocityVector().x > 0)
            return AIDestinations.kRightDestination;
        return AIDestinations.kLeftDestination;
    }

    AIDestinations ComputeRandomDestination()
    {
        // The roll is cast straight to AIDestinations, so which destinations it can reach depends
        // on the enum's numeric values.
        int newState = SingletonController<InputController>.Instance.RandInt(0, 4);
        return (AIDestinations)newState;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        if (m_controller != null)
        {
            Vector3 vec = m_controller.ComputeVelocityVector();
            // Acos turns the stored cosine back into the half-angle, so the two rays mark both
            // edges of the sight cone around the velocity direction.
            vec = vec.RotateZ(Mathf.Acos(VisualSightAngle) * Mathf.Rad2Deg);
            Gizmos.DrawRay(transform.position, (vec) * 10.0f);
            vec = vec.RotateZ(-Mathf.Acos(VisualSightAngle) * 2.0f * Mathf.Rad2Deg);
            Gizmos.DrawRay(transform.position, (vec) * 10.0f);
        }
    }

    void PerformUpdate(float delta_time)
    {
        switch (AiState)
        {
            case EnemyAiState.kNoAiState:
                dbg.assert(false);
                break;

            case EnemyAiState.kIdleDestination:
            case EnemyAiState.kAttackIdle:
                bool was_in_range = isInRange();
                // This call is used for the angle toward the predicted target; the in-range flag
                // it may change is restored, attack-idle then applies the target result, and idle
                // keeps the flag for its roaming destination.
                float angle = MoveToPosition(GetTargetPosition());
                bool is_in_range = isInRange();
                setInRange(was_in_range);
                bool has_visibility = angle > VisualSightAngle;

                if (AiState == EnemyAiState.kIdleDestination)
                {
                    // The timer runs only while the target is visible, so with TimeToEnterAttack 2
                    // it takes two seconds of visibility, not necessarily continuous, to attack.
                    if (has_visibility)
                        m_enter_attack_timer -= delta_time;
                    if (GoAttack(has_visibility))
                        AiState = EnemyAiState.kAttackIdle;
                }
                else if (GoIdle(has_visibility))
                    AiState = EnemyAiState.kIdleDestination;

                bool new_visibility = AiState == EnemyAiState.kIdleDestination ? false : true;

                m_controller.WeaponsActive = new_visibility;
                if (new_visibility)
                    setInRange(is_in_range);
                else
                {
                    m_idle_timer -= delta_time;
                    // A new destination is picked when the current one is reached or the idle
                    // timer runs out.
                    if (isInRange() || m_idle_timer < 0.0f)
                        ComputeDestination(ComputeRandomDestination(), true);

                    MoveToPosition(GetDestination());
                }
                break;
            case EnemyAiState.kAttack:
                bool was_in_range_a = isInRange();
                float angle_a = MoveToPosition(GetTargetPosition());
                setInRange(was_in_range_a);

                // The threshold is lowered to three quarters of the cosine, e.g. from 0.707 to
                // about 0.53, so attack hands over to attack-idle at a wider angle than idle needs
                // in order to see.
                bool has_visibility_a = angle_a > VisualSightAngle * 0.75f;
                if (has_visibility_a)
                    AiState = EnemyAiState.kAttackIdle;
                break;
            case EnemyAiState.kKeepFormation:
                MoveToPositionByX(GetDestination());
                break;
            case EnemyAiState.kBreakFormation:
                Vector3 dir_position = m_target.GetPosition();
                Vector3 dir = m_controller.GetPosition();
                // With the target at x 10 and DistanceToBreakFormation 5, the switch to attack
                // happens once our x drops below 15.
                if (dir.x < dir_position.x + DistanceToBreakFormation)
                {
                    AiState = EnemyAiState.kAttack;
                }
                else
                    MoveToPosition(GetDestination());
                break;
        }
    }

    void OnKill(ActorController by_unit, Vector3 at_position)
    {
        // Only a kill with no reported attacker, as SetHealth gives, is credited to the target.
        if (by_unit==null && m_target!=null)
            m_target.RegisterKill(m_controller);//send to target that we have dealt a kill
    }

    void OnHit(ActorController by_unit, int Damage, Vector3 wp)
    {
        if (AiState == EnemyAiState.kKeepFormation)
            SingletonController<AIController>.Instance.ForAllAi(delegate(AIInterface a) {
                if (a != null && a.AiId == AiId)
                {
                    EnemyAI ai = a as EnemyAI;
                    ai.AiState = EnemyAiState.kAttack;
                }
            });
    }

    //destination always is represented relatively to us (so it can be easy to compute)
    Vector3 GetDestination()
    {
        Vector3 target_position = m_target.GetPosition();
        target_position.x += m_target_destination.x;
        target_position.y = m_target_destination.y;
        return target_position;
    }

    public bool GoIdle(bool has_visibility)
    {
        m_enter_attack_timer = TimeToEnterAttack;
        // Called only from attack-idle; it rearms the attack timer on every call, so a return to
        // idle starts a full countdown. An even roll picks a random destination, and an odd one a
        // horizontal one along our current velocity.
        if (!has_visibility && AiState != EnemyAiState.kIdleDestination)
        {
            int change_horiz = SingletonController<InputController>.Instance.RandInt(1, 100);
            if (change_horiz % 2 == 0)
                ComputeDestination(ComputeRandomDestination(), true);
            else
                ComputeDestination(ComputeHorizontalDestination(), true);
            return true;
        }
        return false;
    }

    public bool GoAttack(bool has_visibility)
    {
        if (has_visibility && m_enter_attack_timer <= 0.0f)
            return true;
        return false;
    }

    //target our position (so our destination indicator is active)
    public Vector3 GetTargetPosition()
    {
        // Leads the target: velocity (1, 0, 0) and ForwardFollowDistance 3 aim three units ahead.
        return m_target.GetPosition() + m_target.ComputeVelocityVector() * ForwardFollowDistance;
    }

    public override void StartGame(uint Session, GameStates old_state, GameStates new_state)
    {
        base.StartGame(Session, old_state, new_state);

        m_target = SingletonController<AIController>.Instance.GetLocalPlayer();

        enabled = true;
        if (AiState == EnemyAiState.kNoAiState)
        {
            AiState = EnemyAiState.kIdleDestination;
            // The timer starts at zero so the first sighting after start goes straight to
            // attack-idle.
            m_enter_attack_timer = 0.0f;
            ComputeDestination(AIDestinations.kTargetDestination);
        }
    }
}
