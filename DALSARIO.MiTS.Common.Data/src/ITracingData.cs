using System.ComponentModel;
using System.Windows.Media;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.Utilities.Measurements;

namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// A drawing or image shown behind the project's entities.
/// </summary>
public interface IBackgroundData : IFile, INotifyPropertyChanged
{
    bool IsLoaded { get; }

    bool ShowTracing { get; set; }

    bool ShowOnTop { get; set; }

    PointD Origin { get; set; }
}

/// <summary>
/// A CAD drawing traced behind the project, with its layers and display options.
/// </summary>
public interface ITracingData : IBackgroundData
{
    LayerCollection Layers { get; }

    bool Monochrome { get; set; }

    Color MonochromeColor { get; set; }

    bool UseNativeFont { get; set; }

    Unit ScaleUnit { get; set; }

    double Scale { get; set; }

    double RotationDegree { get; set; }

    RectangleD ZoomRegion { get; set; }

    void Load(string file, Unit scaleUnit);

    void Unload();

    string ConvertToVDCL(string originalFile);

    VectorDraw.Professional.vdObjects.vdDocument LoadedDoc { get; set; }
}
