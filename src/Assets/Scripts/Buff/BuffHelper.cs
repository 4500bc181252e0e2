/*
 * Maps a BuffType to the SpawnType of the same name for kSlow, kDouble and kFever.
 */
using PelbeLor.Library;
using PelbeLor.Library.Unity;


public class BuffHelper
{
    // ====================================
    // function/public
    // ====================================
    public static SpawnType BuffTypeToSpawnType(BuffType type)
    {
        switch (type)
        {
            case BuffType.kSlow:
                {
                    return SpawnType.kSlow;
                }
            case BuffType.kDouble:
                {
                    return SpawnType.kDouble;
                }
            case BuffType.kFever:
                {
                    return SpawnType.kFever;
                }
           
            // Any other BuffType value ends up here and yields kInvalid, so callers have to check
            // for it.
            default:
                {
                    return SpawnType.kInvalid;
                }
        }
    }
}
