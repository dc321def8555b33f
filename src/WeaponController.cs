/*
 * Fires a weapon attached to an actor. Targets come from 2D trigger contacts with actors of
 * another player id and are queued in arrival order, with the head as the active target. Each
 * FixedUpdate advances a shot cooldown and a reload cooldown. After the last of ClipSize shots
 * both timers restart, so the next clip waits ReloadCooldown. Projectiles leave from the weapon
 * along the controller's rotation. With no target, a shot needs WeaponTargetPoint to be set. An
 * optional SightController instance is told whenever the active target changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponController : MonoBehaviour {

    public GameObject Entity;

    public GameObject ProjectileEntity;
    public GameObject ShootEffect;
    public GameObject WeaponSight = null;
    public Transform  WeaponTargetPoint = null;
    public Transform  WeaponSlot = null;

    public float  ReloadCooldown;
    public int    ClipSize;
    public float  ShootCooldown;

    public bool AutoEmptyClip;
    public bool IgnoreBlanks;
    public ScalableFloat DamageMultiplier;
           public ScalableFloat DamageModifier;

    private int   m_shot_index;
    private float m_shoot_timer;
    private float m_reload_timer;

    private bool  m_empty_cartrage;
    private bool  m_manual_fire;

    private SpriteRenderer m_renderer;
    private ActorController m_controller;
    private List<GameObject> m_targets = new List<GameObject>();
    private GameObject m_active_target;
    private Vector3 m_offset_position;

    private SightController m_weapon_sight;

	public GameObject GetTarget()
	{
		return m_active_target;
	}
	
	public ActorController GetParent()
	{
		return m_controller;	
	}

    void Awake()
    {
        ClipSize = ClipSize.Abs();
        ShootCooldown = ShootCooldown.Abs();
        ReloadCooldown = ReloadCooldown.Abs();

        m_empty_cartrage = false;
        m_renderer = GetComponent<SpriteRenderer>();

        // Without an explicit Entity, the ActorController returned by FindComponentUp is used; if
        // there is none, the weapon disables itself before registering.
        if (Entity == null)
        {
            ActorController ac = gameObject.FindComponentUp<ActorController>();

            if (ac == null)
            {
                enabled = false;
                return;
            }

            Entity = ac.gameObject;
            m_controller = ac;
        }
        else
        {
            m_controller = Entity.GetComponent<ActorController>();
        }

        // Starting at or above ReloadCooldown lets the first clip skip the reload wait, so only
        // the shot cooldown delays the first shot.
        m_reload_timer = ReloadCooldown + float.Epsilon;
        m_offset_position = gameObject.transform.position - Entity.transform.position;
        m_offset_position = (gameObject.transform.rotation * m_offset_position);

        m_controller.RegisterWeapon(this);

        if (WeaponSight != null)
        {
            // The inspector reference is replaced by an instance from StateController.Create; an
            // instance without a SightController is purged, and no sight is used.
            WeaponSight =  StateController.Create(WeaponSight) as GameObject;
            m_weapon_sight = WeaponSight.GetComponent<SightController>();
            if (m_weapon_sight == null)
            {
                StateController.Purge(WeaponSight);
                WeaponSight = null;
            }
        }
        else
        {
            m_weapon_sight = null;
        }

        EnableColliders();
    }

    private void EnableColliders()
    {
        var circle = gameObject.GetComponent<CircleCollider2D>();
        if (circle != null)
        {
            circle.enabled = true;
        }

        var polygon = gameObject.GetComponent<PolygonCollider2D>();
        if (polygon != null)
        {
            polygon.enabled = true;
        }

        var box = gameObject.GetComponent<BoxCollider2D>();
        if (box != null)
        {
            box.enabled = true;
        }
    }

    void FixedUpdate()
    {
        if (WeaponSlot != null)
        {
            gameObject.transform.position = WeaponSlot.transform.position;
        }

        PerformUpdate(TimeExtension.gameDelta);
    }

    void PerformUpdate(float delta_time)
    {

        // Timers grow only while below their cooldowns, so they stop about one step past the limit
        // instead of growing without bound.
        if (m_reload_timer < ReloadCooldown)
        {
            m_reload_timer += delta_time;
        }
        if (m_shoot_timer < ShootCooldown)
        {
            m_shoot_timer += delta_time;
        }

        bool ready_to_fire   = m_controller.WeaponsActive;
        // m_empty_cartrage lets an AutoEmptyClip weapon keep firing the rest of a started clip
        // after WeaponsActive turns false.
        bool ready_to_clip   = m_reload_timer >= ReloadCooldown && (ready_to_fire || m_empty_cartrage);
        bool ready_to_reload = m_shot_index < ClipSize && m_shoot_timer >= ShootCooldown;
        
        if (ready_to_clip && ready_to_reload)
        {
            bool clip_shot = false;
            if (m_active_target != null)
            {
                clip_shot = ShootWithTarget();
            }
            else
            {
                clip_shot = ShootWithNoTarget();
            }

            if (clip_shot)
            {
                ReloadCartrage();
            }
        }

        if (m_renderer != null)
        {
            // The sprite shows while the weapon is armed with a target, or for one FixedUpdate
            // after a ManualFireWeapon call; the flag is cleared here.
            m_renderer.enabled = ready_to_fire && m_active_target != null || m_manual_fire;
            m_manual_fire = false;
        }
    }

    void ReloadCartrage()
    {
        // With ClipSize 3, the third shot brings the index to 3, which resets the clip and both
        // timers so that ReloadCooldown must pass again.
        if (++m_shot_index >= ClipSize)
        {
            m_shot_index = 0;
            m_shoot_timer = 0;
            m_reload_timer = 0;
            m_empty_cartrage = false;
        }
        else
        {
            m_empty_cartrage = AutoEmptyClip;
            if(ShootCooldown > 0f)
            {
                // The remainder keeps the overshoot: with ShootCooldown 0.2 and a timer of 0.22 it
                // becomes 0.02, so the next shot comes 0.18 later.
                m_shoot_timer = m_shoot_timer % ShootCooldown;
            }
            else
            {
                m_shoot_timer = 0f;
            }
        }
    }

	public void ManualFireWeapon()
	{
        // Unlike PerformUpdate, manual fire requires WeaponsActive and always takes the
        // target-point path, ignoring any active target.
        bool ready_to_clip = m_reload_timer >= ReloadCooldown && m_controller.WeaponsActive;
        bool ready_to_shot = m_shot_index < ClipSize && m_shoot_timer >= ShootCooldown;

        if (ready_to_clip && ready_to_shot && ShootWithNoTarget())
        {
            ReloadCartrage();
        }

        m_manual_fire = true;
	}

    void OnTriggerEnter2D(Collider2D col)
    {
        if(ValidateTarget(col.gameObject))
        {
            m_targets.Add(col.gameObject);
            // A new arrival becomes active only when nothing is targeted; otherwise it waits in
            // the queue.
            if (m_active_target == null)
            {
                Retarget();
            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        // Exit removes any actor-layer object, validated or not; removing one that is not in the
        // list changes nothing.
        if (col.gameObject.layer == GameScripts.ActorCollisionMask)
        {
            Unfocus(col.gameObject);
        }
    }

    bool ValidateTarget(GameObject obj)
    {
        if (obj.layer == GameScripts.ActorCollisionMask)
        {
            ActorController ac = obj.GetComponent<ActorController>();
            if (ac != null)
            {
                return ac.iPlayerId != m_controller.iPlayerId;
            }
        }

        return false;
    }

    public void Unfocus(ActorController ac)
    {
        Unfocus(ac.gameObject);
    }

    public void Unfocus(GameObject o)
    {
        // Losing the active target promotes the next queued one; losing a queued one leaves the
        // active target unchanged.
        if (m_active_target == o)
        {
            m_targets.Remove(m_active_target);
            Retarget();
        }
        else
        {
            m_targets.Remove(o);
        }
    }

	public void StartGame()
	{
		// Zeroing m_reload_timer means a full ReloadCooldown passes before the first shot of a new
		// game.
		m_shot_index = 0;
		m_shoot_timer =  0;
		m_reload_timer = 0;
        bool reloaded = false;
        do
        {
            reloaded = false;
            foreach (GameObject o in m_targets)
            {
                if (o == null)
                {
                    reloaded = true;
                    break;
                }
            }

            // Destroyed objects compare equal to null in Unity, so this drops targets destroyed
            // since the last game.
            m_targets.RemoveAll(t => t == null);
        } while (reloaded && m_targets.Count > 0);
        
        Retarget();
	}

    private void Retarget()
    {
        GameObject old_target = m_active_target;
        m_active_target = null;

        if (m_targets.Count == 0)
        {
            if (old_target != null)
            {
                OnNewTarget(old_target, null);
            }

            return;
        }

        // The head of the list is always chosen, so targets are taken in arrival order.
        m_active_target = m_targets[0];
        OnNewTarget(old_target, m_active_target);
    }

    private void OnNewTarget(GameObject old, GameObject new_target)
    {
        if (old != new_target && m_weapon_sight != null)
        {
            m_weapon_sight.SetTarget(new_target);
        }
    }

    bool ShootWithNoTarget()
    {
        if (WeaponTargetPoint == null)
        {
            return false;
        }
        
        GameObject old_target = m_active_target;
        // The target point is swapped in as the active target for the shot, and the previous
        // target is restored afterwards.
        m_active_target = WeaponTargetPoint.gameObject;
        bool ret = ShootWithTarget(true);
        m_active_target = old_target;

        return ret;
    }

    bool ShootWithTarget(bool is_targeted = false)
    {
        Vector3 position2d = gameObject.transform.position;

        SingletonController<VFXManager>.Instance.CreateEffect(ShootEffect, position2d, 0.2f);

        // A targeted shot with IgnoreBlanks spawns no projectile yet still counts as fired, so it
        // advances the clip and can play the sound.
        bool issued_fire = is_targeted;
        if (!is_targeted || !IgnoreBlanks)
        {
            if (ProjectileEntity != null)
            {
                GameObject o = StateController.Create(ProjectileEntity) as GameObject;
                WeaponProjectile wp = o.GetComponent<WeaponProjectile>();

                // Damage scaling is applied before SetupProjectile, and the projectile starts at
                // the weapon position with the controller's rotation.
                wp.ScaleDamage(DamageMultiplier.Value, DamageModifier.Value);
                wp.SetupProjectile(this, position2d, m_controller.GetRotation());
            }

            issued_fire = true;
        }


        if (audio != null && issued_fire && m_controller.IsControllable)
        {
            audio.Play();
        }

        return issued_fire;
    }
}
