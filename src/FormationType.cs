/*
 * Formation kinds with explicit values: kStandardRightFormation 0, kStandardLeftIdle 1.
 */
using UnityEngine;

public enum FormationType
{
	kStandardRightFormation	= 0,
	kStandardLeftIdle		= 1
}
