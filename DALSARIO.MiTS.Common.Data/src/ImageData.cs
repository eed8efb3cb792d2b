using System.ComponentModel;
using System.IO;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// An image shown behind a project: the image file (kept beside the project file), where its
/// lower left corner sits, its width and rotation.
/// </summary>
public class ImageData : ObservableObject, IBackgroundData
{
    public ImageData(IFile project)
    {
        ImageProject = project;
        ShowTracing = true;
        Origin = new PointD();
    }

    private IFile ImageProject { get; }

    public string ImageName
    {
        get => Get<string>();
        set => Set(value);
    }

    [Delegator(nameof(ImageName))]
    public string File => ImageName == null || ImageProject?.File == null
        ? ImageName
        : Path.Combine(Path.GetDirectoryName(ImageProject.File) ?? string.Empty, ImageName);

    [Delegator(nameof(File))]
    public bool IsLoaded => System.IO.File.Exists(File);

    public bool ShowTracing
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool ShowOnTop
    {
        get => Get<bool>();
        set => Set(value);
    }

    public PointD Origin
    {
        get => Get<PointD>();
        set => Set(value);
    }

    public double Width
    {
        get => Get<double>();
        set => Set(value);
    }

    public double Rotation
    {
        get => Get<double>();
        set => Set(value);
    }
}
