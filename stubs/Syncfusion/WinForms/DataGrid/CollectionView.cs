// Stand-in for the Syncfusion data view behind the grids (Syncfusion.Data): the records of a data
// source, read afresh on each access, and access to their values by column or property name.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace Syncfusion.Data
{
    public partial class CollectionViewAdv
    {
        readonly object _source;
        readonly PropertyAccessProvider _accessProvider = new PropertyAccessProvider();

        public CollectionViewAdv(object source)
        {
            _source = source;
        }

        /// <summary>A DataTable's rows as DataRowViews, or the items of any other sequence.</summary>
        public ReadOnlyCollection<RecordEntry> Records
        {
            get
            {
                IEnumerable items = _source is DataTable table ? table.DefaultView : _source as IEnumerable;
                var records = (items ?? Enumerable.Empty<object>()).Cast<object>().Select(item => new RecordEntry(item));
                return records.ToList().AsReadOnly();
            }
        }

        public PropertyAccessProvider GetPropertyAccessProvider() => _accessProvider;
    }

    public class RecordEntry
    {
        public RecordEntry(object data)
        {
            Data = data;
        }

        public object Data { get; }
    }

    public class PropertyAccessProvider
    {
        /// <summary>
        /// The value of a DataRowView's column or of an object's property; null when the record has
        /// no such column or property.
        /// </summary>
        public object GetValue(object record, string propertyName)
        {
            if (record is DataRowView row)
            {
                return row.Row.Table.Columns.Contains(propertyName) ? row[propertyName] : null;
            }
            return record == null ? null : TypeDescriptor.GetProperties(record)[propertyName]?.GetValue(record);
        }
    }
}
