/*
 * Level type that uses LevelBase's behaviour unchanged.
 */
using UnityEngine;

public class LevelDescription : LevelBase
{
    
}
