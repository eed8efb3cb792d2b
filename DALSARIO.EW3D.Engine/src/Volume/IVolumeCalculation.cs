/*
 * Declares a volume calculation run by one parameterless Compute call.
 */
namespace DALSARIO.EW3D.Engine.Volume
{
    public interface IVolumeCalculation
    {
        void Compute();
    }

}
