/*
 * MSMA2 result whose actual intensity is its average intensity.
 */
namespace DALSARIO.DraNet.Data.IDF
{
    public class IDFOutputMSMA2 : IDFOutput
    {
        public IDFOutputMSMA2() { }

        public override double ActualRainfallIntensity => AvgRainfallIntensity;
    }
}
