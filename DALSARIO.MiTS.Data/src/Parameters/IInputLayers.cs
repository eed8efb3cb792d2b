/*
 * Exposes the input layer used for platforms.
 */
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Data.Parameters
{
    public interface IInputLayers
    {
        ILayer Platform { get; }
    }
}
