namespace DALSARIO.PondCAD.Data.Entities.Storage
{
    /// <summary>A storage whose volume follows the water level.</summary>
    public interface IVolumeCalculator
    {
    }
}
