/*
 * Converts property values and raises an Invalidated event when earlier results should be
 * recomputed.
 */
using System;

namespace DALSARIO.MiTS.Common.VM.PropertyGrid
{
    public interface IPropertiesConverter
    {
        object Convert(object value);

        event EventHandler Invalidated;
    }
}
