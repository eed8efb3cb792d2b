/*
 * Holds the settings of a background tracing drawing attached to a project: the file path,
 * visibility, monochrome colour, origin, zoom region, scale unit, scale, rotation and layers.
 * Loading a file copies it next to the project file. Deserializing converts any non-vdcl file to
 * the vdcl format through a VectorDraw document. SaveLayerInformation writes layer visibility back
 * into the drawing. Serialize and Deserialize must read and write fields in the same order, with
 * format changes keyed by Version.
 */
using System;
using System.Linq;

using System.IO;
using System.Windows.Media;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Measurements;

using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdObjects;
using DALSARIO.Utilities.Logs;
using ErrorLogger = DALSARIO.Utilities.Logs.ErrorLogger;
using VectorDraw.Generics;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using System.Windows.Threading;
using DALSARIO.MiTS.Common.Data.Parameters;
using Tasks = System.Threading.Tasks.Task;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Serialization;
using System.Windows;
using System.ComponentModel;
using System.Threading.Tasks;
using VectorDraw.Actions;

namespace DALSARIO.MiTS.Common.Data;

public class TracingData : ObservableObject, IMESSerializable, ITracingData, IBackgroundData
{
    public double Scale { get; set; } = 1;
    public TracingData() : this(null)
    {
    }

    public TracingData(IFile project)
    {
        Project = project;
        RaisePropertyChanged(nameof(Project));

        if (project is IProject pjt)
        {
            TracingProject = pjt;
        }

        ShowTracing = true;
        MonochromeColor = Colors.LightGray;
        Origin = new PointD();
        ScaleUnit = Unit.Feet;
        Layers = new LayerCollection();
    }

    public double RotationDegree { get; set; } = 0.0;

    /// <summary>
    /// True whenever a path is set, even if that file does not exist.
    /// </summary>
    [Delegator(nameof(File))]
    public bool IsLoaded => _file != null;

    private String _file;

    public string File
    {
        get
        {
            // When the stored file is missing, this looks for a file with the project's name and
            // the tracing file's extension. A match replaces the stored path.
            if (System.IO.File.Exists(_file) || Project == null)
                return _file;

            // This branch should only be necessary for loading legacy or
            // corrupted projects, since the tracing file is always copied
            // to the project directory.
            
            string guess = Path.ChangeExtension(Project.File, Path.GetExtension(_file));
            if (System.IO.File.Exists(guess))
            {
                _file = guess;
                return guess;
            }
            
            return null;
        }
    }

    public bool ShowTracing
    {
        get => Get<Boolean>();
        set => Set(value);
    }

    public bool ShowOnTop
    {
        get => Get<Boolean>();
        set => Set(value);
    }

    public bool Monochrome
    {
        get => Get<Boolean>();
        set => Set(value);
    }

    private IProject TracingProject { get; }
    public bool UseNativeFont
    {
        // Reads from the project's tracing settings. The setter needs the project to have been
        // given as an IProject.
        get => TracingProject != null ? TracingProject.Parameters.TracingSetting.UseNativeFont : false;
        set
        {
            TracingProject.Parameters.TracingSetting.UseNativeFont = value;
            RaisePropertyChanged(nameof(UseNativeFont));
        }
    }

    public Color MonochromeColor
    {
        get => Get<Color>();
        set => Set(value);
    }

    public PointD Origin
    {
        get => Get<PointD>();
        set
        {
            // The zoom region moves by the old origin minus the new one, so it keeps its place
            // relative to the drawing. This must run before Set, while Origin still returns the
            // old value.
            if (ZoomRegion != null)
            {
                ZoomRegion.Offset(Origin - value);
                RaisePropertyChanged(nameof(ZoomRegion));
            }

            Set(value);
        }
    }

    public Unit ScaleUnit
    {
        get => Get<Unit>();
        set => Set(value);
    }

    public RectangleD ZoomRegion
    {
        get => Get<RectangleD>();
        set => Set(value);
    }


    private IFile Project { get; }
    public LayerCollection Layers { get; }

    /// <summary>
    /// Opens the drawing, copies each layer's visibility onto the drawing layer with the same name,
    /// and saves over the file. Layers with no match are skipped. It returns false if the file is
    /// missing or fails to open.
    /// </summary>
    public bool SaveLayerInformation()
    {
        if (System.IO.File.Exists(_file))
        {
            using (var wrapper = new vdDocumentComponent())
            {
                vdDocument doc = wrapper.Document;
                if (!doc.Open(_file))
                    return false;

                foreach (Layer layer in Layers)
                {
                    vdLayer vdLayer = doc.Layers.FindName(layer.Name);
                    if (vdLayer != null)
                        vdLayer.On = layer.IsVisible;
                }

                return doc.SaveAs(_file);
            }
        }
        else
            return false;
    }

    static string _vdclExtension = "vdcl";
    public string ConvertToVDCL(string originalFile)
    {
        // For example, "plan.dwg" becomes "plan.vdcl". A file already ending in .vdcl compares
        // equal and is returned unchanged, as is the original path when opening or saving fails.
        var newFile = Path.ChangeExtension(originalFile, _vdclExtension);
        if (originalFile == newFile)
            return originalFile;

        if (!OnConversionRequested(originalFile, newFile))
            return originalFile;

        return newFile;
    }
    private static bool OnConversionRequested(string originalFile, string newFile)
    {
        //Backup orginal format could be valuable for analysis if something went wrong.
        using (var wrapper = new vdDocumentComponent())
        {
            vdDocument doc = wrapper.Document;
            doc.Openflags = vdDocument.OpenFlagsEnum.fitAPP | vdDocument.OpenFlagsEnum.plotStyleTable | vdDocument.OpenFlagsEnum.refBasePoint | vdDocument.OpenFlagsEnum.sysDialogs | vdDocument.OpenFlagsEnum.traceAPP;
            doc.GenericError += OnGenericError;
            if (!doc.Open(originalFile))
                return false;

            return doc.SaveAs(newFile);
        }
    }
    private static void OnGenericError(object sender, string Membername, string errormessage)
    {
    }

    public void Load(string file, Unit scaleUnit)
    {
        ScaleUnit = scaleUnit;

        // ScaleUnit is set before this check, so reloading the same file still updates the unit.
        if (file == _file)
            return;

        _file = file; 
        
        // Clearing is queued on the current thread's dispatcher, so the layers are emptied after
        // this call returns.
        Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => Layers.Clear()));

        // EnsureFilePresent raises File itself after a copy, so File is raised exactly once either
        // way.
        if (!EnsureFilePresent())
            RaisePropertyChanged(nameof(File));
    }

    public vdDocument LoadedDoc { get; set; }
    public bool EnsureFilePresent()
    {
        // Copies the tracing file next to the project file, under the project's name with the
        // tracing extension, overwriting any existing file. For example, project "job.prj" with
        // tracing "plan.vdcl" gives "job.vdcl". It returns false when the file is already there,
        // when there is no project or file, or when the copy throws.
        if (Project != null && Project.File != null && System.IO.File.Exists(_file))
        {
            string moveCopyName = Path.ChangeExtension(Project.File, Path.GetExtension(_file));
            if (moveCopyName == _file)
                return false;

            try
            {
                System.IO.File.Copy(_file, moveCopyName, true);
                _file = moveCopyName;
                RaisePropertyChanged(nameof (File));
                return true;
            }
            catch
            {
            }
        }

        return false;
    }

    public void Unload()
    {
        _file = null;
        RaisePropertyChanged(nameof(File));
        Layers.Clear();
    }

    /// <summary>
    /// Deserialize branches on this number. Version 5 adds Scale and RotationDegree.
    /// </summary>
    uint IMESSerializable.Version => 5;

    private IMasterParameter _parameters;

    public IMasterParameter Parameters
    {
        get => _parameters;
        set
        {
            if (_parameters != null)
            {
                // Handlers are moved from the old parameters to the new ones, so only the current
                // object raises changes.
                PropertyChangedEventManager.RemoveHandler(_parameters, OnParamChanged, string.Empty);
            }
            _parameters = value;
            if (value != null)
            {
                PropertyChangedEventManager.AddHandler(_parameters, OnParamChanged, string.Empty);
            }
        }
    }

    /// <summary>
    /// Any parameter change re-raises UseNativeFont, because its value is read from the project
    /// parameters.
    /// </summary>
    private void OnParamChanged(object sender, PropertyChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(UseNativeFont));
    }

    void IMESSerializable.Serialize(IMESSerializer writer)
    {
        // Writes the File getter, which may be the path found next to the project rather than the
        // stored one.
        writer.Write(File);
        writer.Write(Layers.ToList());
        writer.Write(Monochrome);
        writer.Write(new SerializedColor(MonochromeColor));
        writer.Write(Origin);
        writer.Write(ShowOnTop);
        writer.Write(ShowTracing);
        writer.Write(ScaleUnit);
        writer.Write(Scale);
        writer.Write(RotationDegree);
    }

    void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
    {
        try
        {
            _file = reader.ReadString();

            // Version 1 stored legacy layers, which are converted into the current Layer type.
            if (version == 1)
            {
                var layers = reader.ReadList<Legacy.Layer>();
                Layers.Clear();
                
                foreach (var vs6Layer in layers)
                    Layers.Add(new Layer(vs6Layer.Name, vs6Layer.Color, vs6Layer.Visible));
            }
            else
                reader.ReadListIntoCollection(Layers);

            Monochrome = reader.ReadBoolean();
            MonochromeColor = reader.ReadObject<SerializedColor>().Color;
            Origin = reader.Read<PointD>();
            ShowOnTop = reader.ReadBoolean();
            ShowTracing = reader.ReadBoolean();

           
            // Files older than version 3 stored no unit. Fields not stored by older versions, such
            // as Scale, keep their current values.
            if (version < 3)
                ScaleUnit = Unit.None;
            else if (version == 3)
            {
                //This loads ScaleUnit twice because originally really there should only be one (mixed up a few times by now) (for version 3 only)
                ScaleUnit = reader.ReadEnum<Unit>();
                ScaleUnit = reader.ReadEnum<Unit>();
            }
            else
                ScaleUnit = reader.ReadEnum<Unit>();

            if (version > 4)
            {
                Scale = reader.ReadDouble();
                RotationDegree = reader.ReadDouble();
            }
        }
        finally
        {
            // Runs even when reading throws partway, so any path already read is still converted.
            TracingFileFormatCorrection();
        }
    }

    private void TracingFileFormatCorrection()
    {
        try
        {
            // A failed conversion leaves the path as it was, since exceptions are swallowed here.
            if (_file != null && !_file.EndsWith(_vdclExtension))
            {
                _file = this.ConvertToVDCL(_file);
            }
        }
        catch { }
    }
}
