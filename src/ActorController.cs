/*
 * Simulates a steered actor in fixed steps: each FixedUpdate turns it toward its steering input,
 * moves it forward with falling and momentum, keeps it inside the playfield, and gives the result
 * to a PositionInterpolator that Update uses to move the transform between steps. Steering comes
 * from MoveToTarget, MoveToAngle, MoveUp, MoveDown and MoveNone, which act only when the actor is
 * controllable or the caller overrides. On a new game the actor returns to its start pose and
 * restarts health, weapons and AI; touching scenery kills it, and touching a collectable collects
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActorController : iActor
{
    public int iPlayerId;
    public string iName;
    public ScalableFloat Speed;
    public float SpeedBoost;
    public float Momentum;
    public ScalableFloat RotationSpeed;
    public float FallingSpeed;
    public bool IsStationary;
    public bool IsBound;
    public bool IsBoundToLeft;
    public bool IsControllable;
    public bool WeaponsActive;
    public bool IsGhost;

    /// <summary>
    /// Called from UpdateMovement whenever x is left of the left limit; without IsBoundToLeft this
    /// repeats every fixed step while the actor stays there.
    /// </summary>
    public tdVoidVoid OnLeftExit;
    
    /// <summary>
    /// Lags behind the heading and is added to the position, scaled by Momentum, so turns drift.
    /// </summary>
    protected Vector3 m_momentum = new Vector3(0.0f, 0.0f, 0.0f);

    /// <summary>
    /// When true, m_move_angle is a target heading in degrees; when false, it is a turn direction
    /// of -1, 0 or 1 that is multiplied by RotationSpeed.
    /// </summary>
    protected bool m_move_is_absolute;
    protected float m_move_angle;

    /// <summary>
    /// The simulated position; the transform only follows it through the interpolator.
    /// </summary>
    protected Vector3 m_position;
    protected float m_rotation;
    protected Transform m_my_transform;
    protected PositionInterpolator m_position_interpolator;

    protected Vector3 m_editor_start_position;
    protected float m_editor_start_rotation;

    protected Queue<WeaponController> m_weapon_controllers = new Queue<WeaponController>();
    
    public Vector3 GetPosition() { return m_position; }
    public float GetRotation() { return m_rotation; }
    public void SetRotation(float r) { m_rotation = r; }
    /// <summary>
    /// Goes through setInstant, unlike the movement steps, which use setFixed.
    /// </summary>
    public void SetPosition(Vector3 position)
    {
        m_position = position;
        m_position_interpolator.setInstant(position);
    }

    public ActorHealthComponent GetHealthComponent() { return HealthComponent; }
    public DifficultyDescriptor GetDifficultyDescriptor() { return ActorDifficulty; }

    public void         RegisterWeapon(WeaponController wp) { m_weapon_controllers.Enqueue(wp); }

    public AIInterface  GetAi() { return AiComponent; }
    
    public bool IsLocalPlayer() { return SingletonController<GameController>.Instance.isLocalPlayer(this); }

    /// <summary>
    /// Rotates +x by the heading about z, so 90 degrees gives (0,1,0).
    /// </summary>
    public Vector3 ComputeVelocityVector()
    {
        return Quaternion.Euler(0.0f, 0.0f, m_rotation) * Vector3.right;
    }

    public Vector3 ComputeVelocityPosition(float delta)
    {
        Vector3 velocity = ComputeVelocityVector();
        // One straight step ahead; unlike UpdateMovement it leaves out falling and momentum.
        return m_position + velocity * (Speed.Value + SpeedBoost) * delta;
    }

    /// <summary>
    /// The Reset methods also overwrite the start pose, so later new games return here.
    /// </summary>
    public void ResetTransform(Vector3 position, float rotation)
    {
        m_editor_start_position = position;
        m_editor_start_rotation = rotation;
        SetPosition(position);
        SetRotation(rotation);
    }

    public void ResetRotation(float r)
    {
        m_editor_start_rotation = r;
        m_rotation = r;
    }

    public void ResetPosition(Vector3 pos)
    {
        m_editor_start_position = pos;
        SetPosition(pos);
    }

    protected override void Awake()
    {
        base.Awake();

        dli.init(ref OnLeftExit);

        m_editor_start_position = gameObject.transform.position;
        m_editor_start_rotation = gameObject.transform.rotation.eulerAngles.z;
        m_my_transform = gameObject.transform;
        m_position_interpolator = new PositionInterpolator(m_my_transform);
    }

    protected virtual void Start()
    {
        SingletonController<StateController>.Instance.OnStateChange += onGameStart;
        SingletonController<StateController>.Instance.OnDestroyGameObject.Register(this, () =>
        {
            SingletonController<StateController>.Instance.OnStateChange -= onGameStart;
        });

        if (HealthComponent != null) { HealthComponent.OnKillDelegate += OnKill; }
        // Handled as a NewGame transition so the actor starts from its start pose before any state
        // event arrives.
        onGameStart(0, GameStates.kStateNone, GameStates.kStateNewGame);
        
    }

    /// <summary>
    /// A ghost is stationary, has no collider and hides its children; the offset moves y only when
    /// entering, and leaving does not undo it.
    /// </summary>
    public void SetGhostState(bool f, float offset = 0.0f)
    {
        IsGhost = f;
        IsStationary = f;
        
        var collider = GetComponent<BoxCollider2D>();
        collider.enabled = !f;

        if (f)
        {
            SetPosition(GetPosition() + new Vector3(0.0f, offset, 0.0f));
        }

        for (int i = 0; i < transform.childCount; ++i)
        {
            gameObject.transform.GetChild(i).gameObject.SetActive(!f);
        }
    }

    /// <summary>
    /// Unlike OnKill, this plays no effect and credits no killer.
    /// </summary>
    public void SilentKill()
    {
        SetComponentsEnable(false);

        if (SingletonController<GameController>.Instance.DestroyActor(this, false))
        {
            StateController.Purge(gameObject);
        }
    }

    public void OnKill(ActorController by_unit, Vector3 at_position)
    {
        SingletonController<VFXManager>.Instance.OnKillActor(transform.position);

        if (by_unit != null)
        {
            by_unit.RegisterKill(this);
        }

        // The object is purged only when DestroyActor returns true; the second argument is true
        // only when a killer exists.
        if (SingletonController<GameController>.Instance.DestroyActor(this, by_unit != null))
        {
            StateController.Purge(gameObject);
        }
    }

    public void RegisterKill(ActorController u)
    {
        // The killer's weapons are told to unfocus the victim.
        foreach (var wp in m_weapon_controllers) { wp.Unfocus(u); }
    }

    public void EnableWeapons(bool state) { foreach(var wp in m_weapon_controllers) { wp.enabled = state; }}

    public int ForEachWeapon(System.Func<WeaponController, bool> f)
    {
        int count = 0;
        // Counts the weapons for which f returned true.
        foreach (var c in m_weapon_controllers) { count += f(c) ? 1 : 0; }
        return count;
    }
    
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == GameScripts.EnvCollisionMask)
        {
            // Ghosts are stationary, so scenery does not kill them; when a HealthComponent exists
            // it does the killing, and Start subscribed OnKill to its OnKillDelegate.
            if (!IsStationary)
            {
                if(HealthComponent != null)
                    HealthComponent.KillActor(null, gameObject.transform.position);
                else
                    OnKill(null, gameObject.transform.position);
            }
        }
        else if (col.gameObject.layer == GameScripts.CollectablesCollisionMask)
        {
            var cl = col.gameObject.GetComponent<iCollectable>();
            if (cl != null) { cl.OnCollect(this); }
        }
    }
    
    void FixedUpdate()
    {
        if (!TimeExtension.isPaused)
        {
            // Movement and the subclass update run on the game's own delta and stop while paused.
            float  dt = TimeExtension.gameDelta;
            
            UpdateMovement(dt);
            PerformUpdate(dt);
        }
    }
    
    void Update()
    {
        m_position_interpolator.update();
    }
    
    protected virtual void PerformUpdate(float dt) {}

    void UpdateMovement(float delta_time)
    {
        // With WorldHeight 10 and iHeightRestoreDistance 1, y stays within ±6, and the left limit
        // is LeftBoundary minus 1.
        float hw = EnviromentController.Instance.WorldHeight * 0.5f;
        float height = hw + EnviromentController.Instance.iHeightRestoreDistance;
        float width = EnviromentController.Instance.LeftBoundary - EnviromentController.Instance.iHeightRestoreDistance;

        // This step's velocity and the transform use the heading from before this step's turn.
        Quaternion rot = Quaternion.Euler(0.0f, 0.0f, m_rotation);

        if (!IsStationary)
        {
            if (m_move_is_absolute)
            {
                // Example: heading 350, target 10, DeltaAngle 20; with RotationSpeed 90 and dt
                // 0.02 the step is 1.8, and once a step would overshoot, the heading snaps to the
                // target.
                float ad = Mathf.DeltaAngle(m_rotation, m_move_angle);
                float rd = Mathf.Sign(ad) * RotationSpeed.Value * delta_time;
                
                if (Mathf.Abs(rd) > Mathf.Abs(ad))
                {
                    m_rotation = m_move_angle;
                }
                else
                {
                    m_rotation += rd;
                }
            }
            else
            {
                // MoveUp's -1 raises the angle, turning counterclockwise; MoveDown's 1 lowers it.
                m_rotation -= m_move_angle * RotationSpeed.Value * delta_time;
            }
            m_rotation = MathExtension.NormalizeEulerAngle(m_rotation);

            Vector3 velocity = rot * Vector3.right;

            // Abs makes both climbing and diving lose height: at heading 90, FallingSpeed 2 and dt
            // 0.02 the drop is 0.04.
            float fal = velocity.y * delta_time * FallingSpeed;
            
            m_position += velocity * (Speed.Value + SpeedBoost) * delta_time;
            m_position.y -= Mathf.Abs(fal);
            m_position += m_momentum * Momentum * delta_time;
            // Each step closes a dt fraction of the gap to the heading, e.g. 2% at dt 0.02.
            m_momentum = m_momentum + (velocity - m_momentum) * delta_time;
        }

        // At the bottom limit the actor is turned to face up (90), at the top to face down (270).
        if (IsBound)
        {
            if (m_position.y < -height)
            {
                m_rotation = 90.0f;
                m_position.y = -height;
                rot = Quaternion.Euler(0.0f, 0.0f, m_rotation);
            }
            else if (m_position.y > height)
            {
                m_rotation = 270.0f;
                m_position.y = height;
                rot = Quaternion.Euler(0.0f, 0.0f, m_rotation);
            }
        }

        if (m_position.x < width)
        {
            if (IsBoundToLeft)
            {
                m_rotation = 0.0f;
                m_position.x = width;
                rot = Quaternion.Euler(0.0f, 0.0f, m_rotation);
            }

            OnLeftExit();
        }

        // The rotation is set on the transform directly, while the position goes through the
        // interpolator.
        m_position_interpolator.setFixed(m_position);
        m_my_transform.rotation = rot;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawRay(transform.position, m_momentum * 2.0f);
    }

    protected virtual void onGameStart(uint Session, GameStates old_state, GameStates new_state)
    {
        // Disabled actors ignore state changes.
        if (!enabled) return;

        // Ghost actors return to their start pose on any state change, others only on a new game;
        // ghost state is cleared after this.
        if (new_state == GameStates.kStateNewGame || IsGhost)
        {
            SetRotation(m_editor_start_rotation);
            SetPosition(m_editor_start_position);
        }

        SetGhostState(false);

        if (HealthComponent != null) { HealthComponent.OnStartGame(); }
        foreach (var wp in m_weapon_controllers) { wp.StartGame(); }
        if (AiComponent != null) { AiComponent.StartGame(Session, old_state, new_state); }

        m_momentum = new Vector3(0.0f, 0.0f, 0.0f);
    }

    public bool IsTurning()
    {
        if (m_move_is_absolute)
        {
            // In absolute mode, true while the target differs from the heading; in relative mode,
            // true while a turn direction is set.
            return Mathf.Abs(Mathf.DeltaAngle(m_rotation, m_move_angle)) > float.Epsilon;
        }
        else
        {
            return Mathf.Abs(m_move_angle) > float.Epsilon;
        }
    }

    public float getTurnFactor()
    {
        if (m_move_is_absolute)
        {
            // Signed degrees still to turn, or the -1/0/1 direction in relative mode.
            return Mathf.DeltaAngle(m_rotation, m_move_angle);
        }
        else
        {
            return m_move_angle;
        }
    }

    public bool MoveToTarget(Vector3 v, bool override_input = false)
    {
        if (IsControllable || override_input)
        {
            var to_v = v - m_position;
            var forward = ComputeVelocityVector();
            // The angle runs from the heading to the target direction, measured in degrees from
            // the current heading; MoveToAngle adds it to m_rotation.
            float angle = Quaternion.FromToRotation(forward, to_v.normalized).eulerAngles.z;
            return MoveToAngle(angle, override_input);
        }
        
        return false;
    }

    public bool MoveToAngle(float angle, bool override_input = false)
    {
        if (IsControllable || override_input)
        {
            // Compares the remaining turn before and after the new target: with heading 0, old
            // target 0 and angle 30, rot is 0 and tap is 30, so it returns true.
            var rot = Mathf.DeltaAngle(m_rotation, m_move_angle);

            m_move_is_absolute = true;
            m_move_angle = m_rotation + angle;
            
            var tap = Mathf.DeltaAngle(m_rotation, m_move_angle);
            return Mathf.Abs(rot - tap) > float.Epsilon;
        }
        
        return false;
    }

    public void MoveUp(bool override_input = false)
    {
        if (IsControllable || override_input)
        {
            m_move_is_absolute = false;
            m_move_angle = -1.0f;
        }
    }

    public void MoveDown(bool override_input = false)
    {
        if (IsControllable || override_input)
        {
            m_move_is_absolute = false;
            m_move_angle = 1.0f;
        }
    }

    public void MoveNone(bool override_input = false)
    {
        if (IsControllable || override_input)
        {
            m_move_is_absolute = false;
            m_move_angle = 0.0f;
        }
    }

}
