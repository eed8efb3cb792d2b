namespace DALSARIO.PondCAD.Data.Parameters.Pump
{
    /// <summary>The pump catalogue groups.</summary>
    public enum PumpShape
    {
        Axial,
        Centrifugal,
        Screw
    }
}
