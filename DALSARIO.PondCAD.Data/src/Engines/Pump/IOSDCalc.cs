namespace DALSARIO.PondCAD.Data.Engines.Pump
{
    /// <summary>An on-site detention check computed for the data it holds.</summary>
    public interface IOSDCalc<T>
    {
    }
}
