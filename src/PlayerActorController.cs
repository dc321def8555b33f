/*
 * The player ship's controller. At start it scales health, weapon damage, speed and turn speed by
 * the PlayerStats levels. ShootWeapons fires or aims each weapon and turns the ship toward a
 * chosen target. isShooting reports whether the weapons are active while any weapon has a target.
 */
using UnityEngine;




public class PlayerActorController : ActorController
{
    public float MinDistanceToTarget;

    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start ()
    {
        base.Start();

        // Each stat is scaled by its upgrade level through SetScale.
        HealthComponent.MaxHealth.SetScale(PlayerStats.Instance.ArmorLevel);
        foreach (WeaponController wcontroller in m_weapon_controllers)
        {
            wcontroller.DamageModifier.SetScale(PlayerStats.Instance.FirepowerLevel);
        }
        Speed.SetScale(PlayerStats.Instance.SpeedLevel);
        RotationSpeed.SetScale(PlayerStats.Instance.AgilityLevel);
    }

    public void ShootWeapons(bool override_input = false)
    {
        // override_input lets shooting happen even when the player cannot control the ship.
        if (IsControllable || override_input == true)
        {
            // aim target
            GameObject target = null;

            // first shot might ignore the active flag
            bool weapons_were_active = WeaponsActive;
            // Weapons are forced active only for this loop; the previous value is restored right
            // after.
            WeaponsActive = true;

            foreach (WeaponController wcontroller in m_weapon_controllers)
            {
                GameObject weapon_target = wcontroller.GetTarget();
                if (weapon_target != null)
                {
                    // A target at MinDistanceToTarget or closer is not chosen for turning, and its
                    // weapon is not fired manually either.
                    if ((weapon_target.transform.position - gameObject.transform.position).magnitude > MinDistanceToTarget)
                    {
                        // When several weapons have distant targets, the one checked last is kept.
                        target = weapon_target;
                    }
                }
                else
                {
                    // A weapon with no target is fired straight ahead by hand.
                    wcontroller.ManualFireWeapon();
                }
            }

            WeaponsActive = weapons_were_active;

            // adjust player towards weapon active target
            if (target != null && !IsTurning())
            {
                MoveToTarget(target.transform.position);
            }
        }
    }

    public bool isShooting()
    {
        foreach (WeaponController wcontroller in m_weapon_controllers)
        {
            GameObject weapon_target = wcontroller.GetTarget();
            if (weapon_target != null)
            {
                // Shooting only counts while weapons are active and at least one weapon has a
                // target.
                return WeaponsActive;
            }
        }

        return false;
    }


    protected override void PerformUpdate(float dt)
    {
        base.PerformUpdate(dt);
    }

    protected override void onGameStart(uint Session, GameStates old_state, GameStates new_state)
    {
        base.onGameStart(Session, old_state, new_state);
    }
}
