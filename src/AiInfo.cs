/*
 * Enums for AI destination choices and AI states; AIDestinations counts up implicitly from 0 to 4.
 */
using UnityEngine;

public enum AIDestinations
{
	kUpDestination			= 0,
	kLeftDestination,
	kRightDestination,
	kPatrolDestination,
	kTargetDestination
}
	
public enum AiState
{
	kFormation				= 0,
	kFlyby					= 1,
	kAttack					= 2,
	kIdle					= 3,
	kStatic					= 4,
	kSameState				= 5,
}
