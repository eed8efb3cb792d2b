/*
 * Copies typical slope settings between the old TypicalSlope parameters and SlopeGeneration. Old
 * to new fills an existing SlopeGeneration in place: the berm length, the ratio and maximum height
 * for cut, fill and slope-in, the maximum slope length and the snap angle. Old to new also picks a
 * drain type, which is the same for all three slope kinds. New to old creates a fresh TypicalSlope
 * and writes back only the lengths, ratios and heights; the snap angle and drain are not set
 * there.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters.Design;
using DALSARIO.Parameters.EW3D;

namespace DALSARIO.EW3D.Data.Compatibility
{
    public class TypicalSlopeConverter
    {
        /// <summary>
        /// Converts the specified typical slope.
        /// </summary>
        /// <param name="oldAnalysis">Old analysis.</param>
        /// <param name="old">The old.</param>
        /// <param name="slope">The slope.</param>
        public void Convert(Analysis oldAnalysis, TypicalSlope old, SlopeGeneration slope)
        {
            slope.BermLength = old.BermLength;
            slope.CutProperties.DefaultRatio = old.CutSlopeRatio;
            slope.CutProperties.MaxHeight = old.CutSlopeMaximumHeight;
            slope.FillProperties.DefaultRatio = old.FillSlopeRatio;
            slope.FillProperties.MaxHeight = old.FillSlopeMaximumHeight;
            slope.SlopeInProperties.DefaultRatio = old.SlopeInRatio;
            slope.SlopeInProperties.MaxHeight = old.SlopeInMaximumHeight;
            slope.MaxSlopeLength = old.MaxSlopeLength;
            slope.SlopeSnapAngle = old.SlopeSnapAngle;
            // SmallSlope is not copied; it only selects the drain type. Exactly 0.0 gives
            // NoneDrain, and any other value, such as 0.5 (or NaN, which never equals 0.0), gives
            // VSlopeDrain.
            if (old.SmallSlope == 0.0)
            {
                slope.CutProperties.SlopeDrain = new NoneDrain();
                slope.FillProperties.SlopeDrain = new NoneDrain();
                slope.SlopeInProperties.SlopeDrain = new NoneDrain();
            }
            else
            {
                slope.CutProperties.SlopeDrain = new VSlopeDrain();
                slope.FillProperties.SlopeDrain = new VSlopeDrain();
                slope.SlopeInProperties.SlopeDrain = new VSlopeDrain();
            }
        }

        /// <summary>
        /// Converts the specified slope.
        /// </summary>
        /// <param name="slope">The slope.</param>
        /// <returns></returns>
        public TypicalSlope Convert(SlopeGeneration slope)
        {
            return new TypicalSlope()
            {
                BermLength = slope.BermLength,
                CutSlopeMaximumHeight = slope.CutProperties.MaxHeight,
                CutSlopeRatio = slope.CutProperties.DefaultRatio,
                FillSlopeMaximumHeight = slope.FillProperties.MaxHeight,
                FillSlopeRatio = slope.FillProperties.DefaultRatio,
                SlopeInMaximumHeight = slope.SlopeInProperties.MaxHeight,
                SlopeInRatio = slope.SlopeInProperties.DefaultRatio,
                MaxSlopeLength = slope.MaxSlopeLength
            };
        }
    }
}
