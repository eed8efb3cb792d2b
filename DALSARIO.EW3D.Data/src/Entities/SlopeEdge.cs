namespace DALSARIO.EW3D.Data.Entities
{
    /// <summary>
    /// The slope of one platform edge as converted from an older pond: one ratio, one maximum
    /// height and one drain for the whole edge.
    /// </summary>
    public class SlopeEdge : SlopeProperties
    {
        public SlopeEdge(SlopeDirection direction)
        {
            Direction = direction;
        }

        public double MaxSlopeHeight { get; set; }
        public double SlopeRatio { get; set; }
        public SlopeDrainBase SlopeDrain { get; set; }
    }
}
