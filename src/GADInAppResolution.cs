/// <summary>
/// Outcome codes: success is 0, and failure, invalid product and cancelled are 1 to 3.
/// </summary>
public enum GADInAppResolution
{
	RESOLUTION_SUCCESS			= 0,
	RESOLUTION_FAILURE			= 1,
	RESOLUTION_INVALID_PRODUCT	= 2,
	RESOLUTION_CANCELLED		= 3
}
