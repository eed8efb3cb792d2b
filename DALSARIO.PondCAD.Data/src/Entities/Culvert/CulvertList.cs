/*
 * Wraps an observable collection of a single culvert shape so that the list can be persisted as
 * one object. Reading fills the existing collection instance instead of replacing it.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;
using DALSARIO.MiTS.Common.Data.Serialization;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Data.Entities.Culvert
{
    public class CulvertList<T> : IMESSerializable
        where T : CulvertType
    {
        public ObservableCollectionEx<T> Lists { get; }
        public CulvertList()
        {
            this.Lists = new ObservableCollectionEx<T>();
        }
        public void Add(T item) => Lists.Add(item);
        public void AddRange(List<T> list) => Lists.AddRange(list);
        public void Clear() => Lists.Clear();
        /// <summary>
        /// Returns a new list produced by the collection library's CreateClone, separate from Lists
        /// itself.
        /// </summary>
        public IList<T> CreateClone() => Lists.CreateClone();
        #region IMESSerializable
        public uint Version => 1;
        public void Serialize(IMESSerializer writer)
            => writer.Write(Lists);
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Lists is get-only, so the stored items go into the same collection instance that any
            // bindings already observe.
            reader.ReadListIntoCollection(Lists);
        }
        #endregion 
    }
}
