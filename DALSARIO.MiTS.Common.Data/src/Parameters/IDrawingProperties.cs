using System;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
    /// <summary>
    /// The default drawing properties of one kind of entity.
    /// </summary>
    public interface IDrawingProperties
    {
        string PropertyType { get; }

        IEnumerable<IDrawingProperty> All { get; }
    }

    /// <summary>
    /// The drawing properties of entities of type T, keyed by the enum E.
    /// </summary>
    public interface IDrawingProperties<T, E> : IDrawingProperties
        where E : Enum
    {
    }
}
