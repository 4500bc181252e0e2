/*
 * Static helpers that single out the four special spawn types, fever, double, slow and time,
 * either by testing one type or by listing them.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnHelper 
{
    public static bool IsSpecialType(SpawnType type)
    {
        switch(type)
        {
            case SpawnType.kFever:
            case SpawnType.kDouble:
            case SpawnType.kSlow:
            case SpawnType.kTime:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a new list on each call, so a caller may change it without affecting other callers.
    /// </summary>
    public static List<SpawnType> GetSpeicalTypeList()
    {
        var list = new List<SpawnType>()
        {
            SpawnType.kFever,
            SpawnType.kDouble,
            SpawnType.kTime,
            SpawnType.kSlow
        };

        return list;
    }
}
