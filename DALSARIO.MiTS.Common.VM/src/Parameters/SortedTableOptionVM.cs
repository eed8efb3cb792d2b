/*
 * Exposes a sortable table option's index column and sort direction as bindable view-model
 * properties. Load copies them in from a SortableTableOption<T>, Save copies them back out, and
 * SetToDefaults loads a newly constructed option.
 */
using System;
using System.ComponentModel;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class SortedTableOptionVM<T> : PropertiesParameters where T : Enum
    {
        public override void SetToDefaults()
        {
            // The defaults are whatever a new SortableTableOption<T> holds; this class sets no
            // values of its own.
            Load(new SortableTableOption<T>());
        }
        
        public void Load(SortableTableOption<T> option)
        {
            IndexColumn = option.IndexColumn;
            SortDirection = option.SortDirection;
        }

        public void Save(SortableTableOption<T> option)
        {
            option.IndexColumn = IndexColumn;
            option.SortDirection = SortDirection;
        }


        public T IndexColumn
        {
            get { return Get<T>("IndexColumn"); }
            set { Set(value, "IndexColumn"); }
        }
        public ListSortDirection SortDirection
        {
            get { return Get<ListSortDirection>("SortDirection"); }
            set { Set(value, "SortDirection"); }
        }
    }
}
