/*
 * Abstract tab, docked under "Properties", that shows the loaded state of an image-tracing
 * background and its display toggles. Subclasses supply that background through Data. ShowTracing
 * and ShowOnTop read and write Data directly, and IsTracingLoaded only reads it.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
  public abstract class ImageTracingVM : DockElement
  {
    public ImageTracingVM(LoggerHelpers axProp) : base("ImageTracing",
      new DockingConfig(DockingConfig.WPFTab) {ParentID = "Properties"}, axProp)
    {
      Header = "Image Tracing";
    }

    [Delegator(nameof(Data), nameof(Data.IsLoaded))]
    public bool IsTracingLoaded { get => Data.IsLoaded; }

    [Delegator(nameof(Data), nameof(Data.ShowTracing))]
    public bool ShowTracing { get => Data.ShowTracing; set => Data.ShowTracing = value; }

    [Delegator(nameof(Data), nameof(Data.ShowOnTop))]
    public bool ShowOnTop { get => Data.ShowOnTop; set => Data.ShowOnTop = value; }

    public abstract IBackgroundData Data { get; }
  }
}
