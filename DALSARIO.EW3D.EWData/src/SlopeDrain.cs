namespace DALSARIO.EW3D.EWData
{
    /// <summary>
    /// A drain at the end of a slope edge in the older project format; DrainType tells which
    /// kind of end drain it is.
    /// </summary>
    public abstract class SlopeDrain
    {
        public enum EndDrainType
        {
            None,
            Inlet,
            Ditch,
            Trench
        }

        public EndDrainType DrainType { get; set; }
    }
}
