/*
 * Numeric codes for connection state, achievement type and state, leaderboard time span and
 * collection scope. GPBoardTimeSpan lists ALL_TIME first but gives it 2, with TODAY as 0.
 */
using UnityEngine;

public enum GPConnectionState
{
    STATE_UNCONFIGURED = 0x0,
    STATE_DISCONNECTED = 0x1,
    STATE_CONNECTING = 0x2,
    STATE_CONNECTED = 0x3
}

public enum GPAchievementType
{
    TYPE_STANDARD = 0x0,
    TYPE_INCREMENTAL = 0x1
}

public enum GPAchievementState
{
    STATE_UNLOCKED = 0x0,
    STATE_REVEALED = 0x1,
    STATE_HIDDEN = 0x2
}

public enum GPBoardTimeSpan
{
    ALL_TIME = 2,
    WEEK = 1,
    TODAY = 0
}

public enum GPCollectionType
{
    GLOBAL = 0,
    FRIENDS = 1
}
