using System.Collections.Generic;
using DALSARIO.MiTS.Common.VM.Tabs.Print;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
    /// <summary>
    /// A view whose content can be exported; the hooks run around each export.
    /// </summary>
    public interface IExportable
    {
        IExporter Exporter { get; }

        bool SetExportUnitFromExportFormat { get; }

        void BeforeExporting(object args);

        void AfterExporting(object args);
    }
}

namespace DALSARIO.MiTS.Common.VM.Tabs
{
    using System.ComponentModel;
    using DALSARIO.MiTS.Common.Data.InputModes;
    using DALSARIO.MiTS.Common.VM.Various;
    using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;

    /// <summary>
    /// Where a tab control's tab strip sits.
    /// </summary>
    public enum DockingEnum
    {
        Top,
        Bottom
    }

    /// <summary>
    /// Which close buttons a tab control shows.
    /// </summary>
    public enum CloseButtonType
    {
        Hide,
        Individual
    }

    /// <summary>
    /// A view that may not be available yet, with a tooltip that says why.
    /// </summary>
    public interface ITab : INotifyPropertyChanged
    {
        bool IsAvailable { get; }

        string ToolTip { get; }
    }

    /// <summary>
    /// A docked tab that shows results of the open project.
    /// </summary>
    public interface IResultTab : IDockElement, ITab, ILoggerElement
    {
    }

    /// <summary>
    /// Writes a view's content to a file chosen with the save dialog options.
    /// </summary>
    public interface IExporter
    {
        FileDialogOptions SaveDialogOptions { get; }

        void Initialize(DALSARIO.MiTS.Common.Data.Parameters.ExportFormats formats);

        void Export(string file);
    }

    /// <summary>
    /// Writes a view's content to a given file in the project's export formats, without asking.
    /// </summary>
    public interface IBatchExporter
    {
        void Initialize(DALSARIO.MiTS.Common.Data.Parameters.ExportFormats formats);

        void Export(string file);
    }

    /// <summary>
    /// A tab that shows a tracing drawing.
    /// </summary>
    public interface ITabWithTracing
    {
        DALSARIO.MiTS.Common.Data.ITracingData Tracing { get; }
    }

    /// <summary>
    /// One tab of a tab control.
    /// </summary>
    public interface ITabItemVM
    {
        string Header { get; }

        bool IsEnabled { get; }

        string ToolTip { get; }
    }

    public interface ITabControlVM
    {
        IEnumerable<ITabItemVM> SubTabs { get; }

        ITabItemVM SelectedTab { get; set; }

        DockingEnum Dock { get; set; }

        CloseButtonType CloseButtonType { get; set; }
    }

    /// <summary>
    /// The settings of a tab's drawing, shown in the drawing panel.
    /// </summary>
    public interface ITabPropertiesVM
    {
        string Header { get; }
    }

    public interface ITabWithDrawingContent
    {
        ITabPropertiesVM DrawingContent { get; }
    }

    /// <summary>
    /// A tab with a CAD drawing; DocumentProperties is null until the drawing is shown.
    /// </summary>
    public interface ICADTab
    {
        InputDocumentProperties DocumentProperties { get; }
    }

    /// <summary>
    /// An input mode of the input tab: what it selects, its spreadsheet view and how the mouse
    /// selects.
    /// </summary>
    public interface IInputMode : INotifyPropertyChanged
    {
        bool IsAvailable { get; }

        ISelection Selection { get; }

        object SpreadVM { get; }

        MouseSelectOption SelectOption { get; set; }
    }
}

namespace DALSARIO.MiTS.Common.VM.Tabs
{
    /// <summary>
    /// A tab that shows a textual report; the view writes Document.
    /// </summary>
    public interface ITextualReportVM : System.ComponentModel.INotifyPropertyChanged
    {
        DALSARIO.MiTS.Common.VM.TextualReport.DocumentVM Document { get; }
    }
}

namespace DALSARIO.MiTS.Common.VM.Tabs
{
    /// <summary>
    /// The verification tab.
    /// </summary>
    public interface IVerificationVM : DALSARIO.MiTS.Common.VM.WpfUtilities.Docking.IDockElement
    {
    }
}
