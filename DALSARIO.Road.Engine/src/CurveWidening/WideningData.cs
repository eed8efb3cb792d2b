/*
 * Holds one point of the widening profile: chainage, widening amount, turn direction and spiral
 * flag. The two-argument constructor leaves both flags false.
 */
namespace DALSARIO.Road.Engine.CurveWidening
{
    public class WideningData
    {
        public readonly double Chainage;
        public readonly double Widening;
        public readonly bool IsLeftTurning;
        public readonly bool IsSpiral;

        public WideningData(double ch, double val)
        {
            Chainage = ch;
            Widening = val;
        }

        public WideningData(double ch, double val, bool isLeftTurning, bool isSpiral) : this(ch, val)
        {
            IsLeftTurning = isLeftTurning;
            IsSpiral = isSpiral;
        }
    }
}
