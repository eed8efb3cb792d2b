// Stand-in for Xbim.Common, Xbim.Common.Step21 and Xbim.IO: the entity base, the model's entity
// collection, transactions and the enums that the callers name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Xbim.Common
{
    /// <summary>
    /// An entity of a model, known in the STEP file by its label (#n).
    /// </summary>
    public interface IPersistEntity
    {
        int EntityLabel { get; }
    }

    /// <summary>
    /// Base of every entity class: the label, the collection that created it and the attribute
    /// values in the order that the schema gives them.
    /// </summary>
    public abstract class PersistEntity : IPersistEntity
    {
        public int EntityLabel { get; internal set; }

        internal EntityCollection Instances { get; set; }

        /// <summary>
        /// The explicit attributes in schema order; null stands for an unset optional value.
        /// </summary>
        internal virtual IEnumerable<object> StepAttributes => Enumerable.Empty<object>();
    }

    /// <summary>
    /// The entities of a model, labelled 1, 2, 3... in the order they are created.
    /// </summary>
    public class EntityCollection : IEnumerable<IPersistEntity>
    {
        private readonly List<PersistEntity> _entities = new List<PersistEntity>();

        public int Count => _entities.Count;

        public T New<T>() where T : PersistEntity, new() => New<T>(null);

        /// <summary>
        /// Creates and labels the entity before init runs, so entities that init creates get
        /// higher labels.
        /// </summary>
        public T New<T>(Action<T> init) where T : PersistEntity, new()
        {
            var entity = new T { EntityLabel = _entities.Count + 1, Instances = this };
            _entities.Add(entity);
            init?.Invoke(entity);
            return entity;
        }

        public IEnumerable<T> OfType<T>() => _entities.OfType<T>();

        public T FirstOrDefault<T>() => _entities.OfType<T>().FirstOrDefault();

        public IEnumerator<IPersistEntity> GetEnumerator() => _entities.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// A unit of work on a model. Entities are kept as they are created; Commit closes the unit.
    /// </summary>
    public interface ITransaction : IDisposable
    {
        void Commit();
    }

    /// <summary>
    /// Unit sets that IfcProject.Initialize can assign.
    /// </summary>
    public enum ProjectUnits
    {
        SIUnitsUK
    }
}

namespace Xbim.Common.Step21
{
    /// <summary>
    /// The schema named in the file header. The numbers are stored in project files.
    /// </summary>
    public enum XbimSchemaVersion
    {
        Ifc2X3 = 0,
        Ifc4 = 1,
        Ifc4x1 = 2,
    }
}

namespace Xbim.IO
{
    public enum XbimStoreType
    {
        InMemoryModel
    }

    public enum StorageType
    {
        /// <summary>IFC STEP physical file (ISO 10303-21).</summary>
        Ifc
    }
}
