/// <summary>
/// Banner size choices numbered from 1, not 0, with BANNER first.
/// </summary>
public enum GADBannerSize
{
	BANNER				= 1,
	SMART_BANNER		= 2,
	FULL_BANNER			= 3,
	LEADERBOARD			= 4,
	MEDIUM_RECTANGLE	= 5
}
