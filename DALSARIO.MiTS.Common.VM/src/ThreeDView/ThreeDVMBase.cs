/*
 * A dockable 3D view tab model whose generic subclass ties it to one project instance and hands
 * that project's parameter set to the non-generic base. The base builds its toolbar once, during
 * construction, including two selection toggle buttons that release each other when pressed.
 * Render options come from the user's 3D settings and fall back to fixed defaults when those
 * settings are null. Status text is copied into the program-wide status, and the export hooks
 * forward the first feature's ViewHelper and the drawing export unit to subscribers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Tabs.Print;
using DALSARIO.Utilities.Measurements;

namespace DALSARIO.MiTS.Common.VM.ThreeDView
{
  /// <summary>
  /// T fixes the project type that derived views work with; the project must not be null, because
  /// its data is read before the constructor body runs.
  /// </summary>
  public abstract class ThreeDVMBase<T> : ThreeDVMBase where T : IProjectInstance
  {
    /// <summary>
    /// The master parameters are taken from the project's data, so the base class and the project
    /// see the same parameter set.
    /// </summary>
    protected ThreeDVMBase(T project, ThreeDViewContext context, ProgramStatus status, LoggerHelpers axProp, UserSettingsManager settings) : base(project.Data.Parameters, context, status, axProp, settings)
    {
      ProjectInstance = project;

      // The property has no setter that notifies, so the change is raised by hand once the value
      // is stored.
      RaisePropertyChanged(nameof(ProjectInstance));
    }

    protected T ProjectInstance { get; }
  }

  public abstract class ThreeDVMBase : DockElement, ITabWithDrawingContent, INotifyPropertyChanged, IResultTab, IPrintableExportable
  {
    /// <summary>
    /// Raised only through InvokeGoto, carrying two entity markers and the clash status between
    /// them.
    /// </summary>
    public event EventHandler<Tuple<EntityMarker, EntityMarker, GeneralClashStatus>> GotoFunc;

    public abstract ICommand Delete { get; }

    /// <summary>
    /// Read only at export time, to supply the drawing export unit.
    /// </summary>
    private readonly IMasterParameter _masterParameter;
    private ThreeD Settings { get; }

    public abstract ITabPropertiesVM DrawingContent { get; }

    public ProgramStatus ProgramStatus { get; }
    protected readonly ThreeDViewContext Context;
    protected ViewHelper ViewHelper;

    protected ThreeDVMBase(IMasterParameter masterParameter, ThreeDViewContext context, ProgramStatus status, LoggerHelpers axProp, UserSettingsManager settings) : base("ThreeDPL", DockingConfig.WPFTab, axProp)
    {
      _masterParameter = masterParameter;
      Context = context;
      Header = "3D View";
      ProgramStatus = status;

      // Only the 3D part of the user settings is kept; the delegating properties below read from
      // it.
      Settings = settings.Settings.ThreeD;
      RaisePropertyChanged(nameof(Settings));

      // Runs during the constructor, so overrides see a derived instance whose own constructor has
      // not run yet.
      Buttons = CreateButtons(Context);
      RaisePropertyChanged(nameof(Buttons));

      // Created after CreateButtons has run, so a button override cannot reach this collection
      // yet.
      Features = new ObservableCollection<FeatureVM>();
    }

    /// <summary>
    /// The two selection commands rely on the button fields assigned here, so an override should
    /// call this base version and add its own elements around the result.
    /// </summary>
    protected virtual IEyeshotButtonElement[] CreateButtons(ThreeDViewContext context)
    {
      _polygonalButtonSelect = new Button()
      {
        IsToggleMode = true,
        ImageSource = "ThreeD_PolygonalWindowSelect",
        Name = "PolygonalWindowSelect",
        ToolTip = "Polygonal Window Select",
        Command = new SimpleCommand(PolygonalWindowSelectCommand)
      };


      _windowButtonSelect = new Button()
      {
        IsToggleMode = true,
        ImageSource = "ThreeD_WindowSelect",
        Name = "WindowSelect",
        ToolTip = "Window Select",
        Command = new SimpleCommand(WindowSelectCommand)
      };

      // The separators frame the two selection buttons inside the toolbar.
      return new IEyeshotButtonElement[] { new Separator(), _polygonalButtonSelect, _windowButtonSelect, new Separator() };
    }

    /// <summary>
    /// Both are assigned in CreateButtons and are only toggled by the two selection commands.
    /// </summary>
    private Button _polygonalButtonSelect;
    private Button _windowButtonSelect;
    /// <summary>
    /// Both events are raised with null event arguments.
    /// </summary>
    public event EventHandler WindowSelectionEvent;
    public event EventHandler PolygonalWindowSelectionEvent;

    /// <summary>
    /// The two selection modes exclude each other: the other button is released before this one is
    /// pushed and the event is raised.
    /// </summary>
    private void PolygonalWindowSelectCommand()
    {
      _windowButtonSelect.IsPushed = false;
      _polygonalButtonSelect.IsPushed = true;
      PolygonalWindowSelectionEvent?.Invoke(this, null);
    }

    /// <summary>
    /// This mirrors the polygonal command: polygonal select is released before window select is
    /// pressed.
    /// </summary>
    private void WindowSelectCommand()
    {
      _polygonalButtonSelect.IsPushed = false;
      _windowButtonSelect.IsPushed = true;
      WindowSelectionEvent?.Invoke(this, null);
    }

    /// <summary>
    /// Each of these three properties returns a fixed default while Settings is null: false, false
    /// and OpenGL.
    /// </summary>
    [Delegator(nameof(Settings), nameof(Settings.LegacyDirect3D))]
    public bool LegacyDirect3D => Settings?.LegacyDirect3D ?? false;

    [Delegator(nameof(Settings), nameof(Settings.ForceHardwareAcceleration))]
    public bool ForceHardwareAcceleration => Settings?.ForceHardwareAcceleration ?? false;

    [Delegator(nameof(Settings), nameof(Settings.RenderType))]
    public ThreeD.RendererType RenderType => Settings?.RenderType ?? ThreeD.RendererType.OpenGL;

    protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnMyPropertyChanged(sender, e);
      // Mirrors every status change into the program-wide status message.
      if (e.PropertyName == nameof(Status)) ProgramStatus.Message = Status;
    }

    /// <summary>
    /// The event gets a tuple of the caller's arguments, the ViewHelper, and the export unit from
    /// the master parameters.
    /// </summary>
    public override void AfterExporting(object args)
    {
      // Only the first feature's ViewHelper is passed on; it is null when there are no features.
      AfterExportingEvent?.Invoke(this, new Tuple<object, ViewHelper, Unit>(args, Features?.FirstOrDefault()?.ViewHelper, _masterParameter.ExportFormats.DrawingExportUnit));
    }

    /// <summary>
    /// Built the same way as in AfterExporting, so both events receive matching values for the same
    /// export.
    /// </summary>
    public override void BeforeExporting(object args)
    {
      BeforeExportingEvent?.Invoke(this, new Tuple<object, ViewHelper, Unit>(args, Features?.FirstOrDefault()?.ViewHelper, _masterParameter.ExportFormats.DrawingExportUnit));
    }

    public event EventHandler<Tuple<object, ViewHelper, Unit>> BeforeExportingEvent;
    public event EventHandler<Tuple<object, ViewHelper, Unit>> AfterExportingEvent;
    /// <summary>
    /// Layer used when nothing else is given.
    /// </summary>
    public virtual string DefaultLayerName => "0";
    public abstract string ToolTip { get; }
    public abstract bool IsAvailable { get; }

    public virtual void InvokeGoto(EntityMarker entityMarker1, EntityMarker entityMarker2, GeneralClashStatus clashStat)
    {
      GotoFunc?.Invoke(this, new Tuple<EntityMarker, EntityMarker, GeneralClashStatus>(entityMarker1, entityMarker2, clashStat));
    }

    /// <summary>
    /// The private setter is used only by the constructor, so callers change the contents of the
    /// collection but never replace it.
    /// </summary>
    public ObservableCollection<FeatureVM> Features
    {
      get => Get<ObservableCollection<FeatureVM>>();
      private set => Set(value);
    }

    /// <summary>
    /// Fixed at construction from CreateButtons and never rebuilt.
    /// </summary>
    public IEnumerable<IEyeshotButtonElement> Buttons { get; }

    /// <summary>
    /// Assigning this updates ProgramStatus.Message through OnMyPropertyChanged.
    /// </summary>
    public string Status
    {
      get => Get<string>();
      set => Set(value);
    }
    }
}
