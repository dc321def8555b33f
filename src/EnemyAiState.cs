/*
 * Enemy AI states with explicit values 0 to 5, with kNoAiState first.
 */
using UnityEngine;

public enum EnemyAiState
{
	kNoAiState				= 0,
	kIdleDestination		= 1,
	kAttackIdle				= 2,
	kAttack					= 3,
	kKeepFormation			= 4,
	kBreakFormation			= 5
}
