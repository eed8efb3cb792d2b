using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.Tabs.Print
{
    /// <summary>
    /// Prints a view's content.
    /// </summary>
    public interface IPrinter
    {
        void Print();
    }

    public interface IPrintable
    {
        IPrinter Printer { get; }
    }

    public interface IPrintableExportable : IPrintable, IExportable
    {
    }
}

namespace DALSARIO.MiTS.Common.VM.Tabs.Print
{
    /// <summary>
    /// A report grid whose columns the user can show and hide.
    /// </summary>
    public interface IShowHideHeaderColumnReport
    {
        DALSARIO.MiTS.Common.VM.Dialogs.IHeaderVM ColumnHeaders { get; }

        IEnumerable<string> HiddenColumns { get; }
    }

    /// <summary>
    /// A report grid grouped by some of its columns.
    /// </summary>
    public interface IGroupedDataReport
    {
        IEnumerable<string> GroupColumns { get; }

        bool HideGroupColumns { get; }
    }
}
