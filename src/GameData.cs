/*
 * Enums for the two control schemes and the game's states, from kStateNone 0 through kStateEndGame
 * 6.
 */
using UnityEngine;

public enum ControllSchemes
{
	kControllScheme1				= 0,
	kControllScheme2				= 1
}

public enum GameStates
{
	kStateNone					= 0,
	kStateNewGame				= 1,
	kTutorialState				= 2,
	kStatePlayLevel				= 3,
	kStateOutcomeLevel			= 4,
	kStateLoadNextLevel			= 5,
	kStateEndGame				= 6,
}
