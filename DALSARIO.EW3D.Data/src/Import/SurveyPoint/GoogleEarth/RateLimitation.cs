/*
 * Holds adjustable limits for batching elevation requests, with defaults set by the property
 * initializers.
 */
namespace DALSARIO.EW3D.Data.Import.SurveyPoint.GoogleEarth
{
    public class RateLimitation
    {
        public int MaxLocationPerRequest { get; set; } = 300;
        public int RequestPerSecond { get; set; } = 5;
        public double ExtraDelaySecPerBatchRequest { get; set; } = 2.0;
        public int MaxRequestPerday { get; set; } = 50;
    }
}
