using System.Collections.Generic;
using System.Windows.Input;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Renderers.Highlighting;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.SpreadInput
{
    /// <summary>
    /// A row of a spreadsheet input: an edit of one of its properties becomes an undoable action
    /// (null when the value is unchanged), and edits of several rows one batch.
    /// </summary>
    public interface ISpreadInputItemVM
    {
        IAction GetUpdateAction(object newValue, string property);

        IAction CreateBatchAction(IEnumerable<IAction> actions, string property);
    }

    /// <summary>
    /// The rows that a spreadsheet input shows, with its add and remove commands.
    /// </summary>
    public interface ICollectionVM
    {
        ICommand Add { get; }

        ICommand Remove { get; }

        IActionMonitor ActionMonitor { get; }
    }

    /// <summary>
    /// Rows that wrap models of type M in view models of type VM, with the models' selection and
    /// highlighter.
    /// </summary>
    public interface ICollectionVMEx<M, VM> : ICollectionVM
    {
        ObservableCollectionEx<VM> Items { get; }

        ISelection<M> Selection { get; }

        IHighlighter<M> Highlighter { get; }

        UpdateHelperVM UpdateHelper { get; }
    }
}
