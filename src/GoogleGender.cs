/*
 * The values run backward from the listing: Female 0, Male 1, Unknown 2.
 */
using UnityEngine;

public enum GoogleGender
{
	Unknown = 2,
	Male = 1,
	Female = 0
}
