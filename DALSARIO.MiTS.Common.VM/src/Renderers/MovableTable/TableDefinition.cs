/*
 * Bindable table layout holding the row entries and a column count; only subclasses may replace
 * Entries.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Renderers.MovableTable
{
    public class TableDefinition<T> :ObservableObject where T:ITableRowDefinition
    {
        public IEnumerable<T> Entries
        {
            get { return Get<IEnumerable<T>>("Entries"); }
            protected set { Set(value, "Entries"); }
        }

        public int Columns
        {
            get { return Get<int>("Columns"); }
            set { Set(value, "Columns"); }
        }

        public TableDefinition()
        {
            // Starts as one column with an empty, non-null Entries, so consumers can enumerate it
            // before any rows are assigned.
            Columns = 1;
            Entries = Enumerable.Empty<T>();
        }
    }
}
