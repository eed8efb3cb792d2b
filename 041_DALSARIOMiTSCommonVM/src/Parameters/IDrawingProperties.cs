using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    /// <summary>
    /// The default drawing properties of one kind of entity.
    /// </summary>
    public interface IDrawingProperties
    {
        string PropertyType { get; }

        IEnumerable<IDrawingProperty> All { get; }
    }
}
