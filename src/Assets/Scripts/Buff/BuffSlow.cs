/*
 * Time-limited buff of kind kSlow; like BuffDouble it only supplies its BuffType and leaves the
 * countdown to TimeBasedBuff.
 */
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class BuffSlow : TimeBasedBuff
{
    // ====================================
    // Constructure/Destructure
    // ====================================
    public BuffSlow(float t) : base(t)
    {
    }

    // ====================================
    // public method
    // ====================================
    override public BuffType GetType()
    {
        return BuffType.kSlow;
    }
}
