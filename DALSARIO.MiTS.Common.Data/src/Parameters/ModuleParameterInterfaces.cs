using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.Data.Parameters;

/// <summary>
/// The input-drawing layers every module has; modules extend it with their own entity layers.
/// </summary>
public interface IInputLayers
{
    ILayer Selection { get; }
}

/// <summary>
/// A module's import settings, which always carry the units of imported drawings.
/// </summary>
public interface IImportSettings
{
    ImportUnitSettings Units { get; }
}

/// <summary>
/// The layers of a module's 3D view.
/// </summary>
public interface IThreeDLayers
{
    IEnumerable<MultiColorLayer> Layers { get; }
}
