/*
 * Maps a typical slope's drain type to an ISlopeDrain: None gives a NoneDrain, and VShape gives a
 * VSlopeDrain that takes the slope's SmallSlope for its first two arguments and 1 for its last
 * two. Any other type throws NotImplementedException.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.Parameters.EW3D;

namespace DALSARIO.EW3D.Data
{
    public static class SlopeDrainConverter
    {
        public static ISlopeDrain CreateSlopeDrain(TypicalSlope typicalSlope)
        {
            return CreateSlopeDrain(typicalSlope.DrainType, typicalSlope);
        }
        public static ISlopeDrain CreateSlopeDrain(DrainType dt, TypicalSlope typicalSlope)
        {
            if (dt == DrainType.None)
            {
                return new NoneDrain();
            }
            else if (dt == DrainType.VShape)
            {
                return new VSlopeDrain(typicalSlope.SmallSlope, typicalSlope.SmallSlope, 1, 1);
            }
            else
            {
                throw new System.NotImplementedException($"{dt} not yet implemented");
            }
        }
    }
}
