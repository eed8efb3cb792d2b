/*
 * Remembers which table column, identified by a value of enum T, is used for sorting and in which
 * direction, and stores both as enum values.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System.ComponentModel;

namespace DALSARIO.MiTS.Common.Data.Parameters;

public class SortableTableOption<T> : ObservableObject, IMESSerializable
        where T : Enum
{
        /// <summary>
        /// Starts at default(T), the enum value zero, because the constructor does not set it.
        /// </summary>
        public T IndexColumn 
        { 
                get => Get<T>();
                set => Set(value);
        }

        public ListSortDirection SortDirection
        {
                get => Get<ListSortDirection>();
                set => Set(value);
        }

        public SortableTableOption()
        {
                SortDirection = ListSortDirection.Ascending;
        }

        public uint Version => 1;

        /// <summary>
        /// The column is written first, then the direction, matching Deserialize.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
                writer.Write(IndexColumn);
                writer.Write(SortDirection);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
                IndexColumn = reader.ReadEnum<T>();
                SortDirection = reader.ReadEnum<ListSortDirection>();
        }
}
