/*
 * The delegate types the game's events use; dli.init gives each one a no-op handler.
 */
using UnityEngine;

public delegate void tdVoidVoid();
public delegate void tdVoidBool(bool v);
public delegate void tdVoidInt(int v);
public delegate void tdVoidFloat(float v);
public delegate void tdVoidIntInt(int v0, int v1);
public delegate void tdVoidFloatFloat(float v0, float v1);
public delegate void tcOnKillDelegate(ActorController by_unit, Vector3 at_position);
public delegate void tcOnHitDelegate(ActorController by_unit, int damage, Vector3 wp);
public delegate void tcOnView(ActorController o);
public delegate void tcOnResetDelegate(uint Session, GameStates old_state, GameStates new_state);
public delegate void tOnLevelFinished(bool is_win);
