using System.Collections.Generic;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.VM.Renderers.MovableTable
{
    /// <summary>
    /// The movable tables that a project holds.
    /// </summary>
    public interface ITableEntitiesContainer<T> where T : MovableTableVM
    {
        IObservableList<T> Tables { get; }
    }

    /// <summary>
    /// A row of a movable table: its cell texts and their text style.
    /// </summary>
    public interface ITableRowDefinition
    {
        IEnumerable<string> RowValues { get; }

        Layer TextStyle { get; }
    }
}
