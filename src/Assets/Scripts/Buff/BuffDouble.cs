/*
 * Time-limited buff of kind kDouble; all timing and finish logic comes from TimeBasedBuff, and the
 * duration t is passed straight through.
 */
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class BuffDouble : TimeBasedBuff
{
    // ====================================
    // Constructure/Destructure
    // ====================================
    public BuffDouble(float t) : base(t)
    {
    }

    // ====================================
    // public method
    // ====================================
    override public BuffType GetType()
    {
        return BuffType.kDouble;
    }
}
