/*
 * Base class for parameter sections edited in a property grid. Subclasses supply SetToDefaults,
 * and commit preparation succeeds unless a subclass overrides it.
 */
using System.ComponentModel;

using DALSARIO.Library.Mvvm;
using DALSARIO.Utilities;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public abstract class PropertiesParameters : ObservableObject, IParameterContent
    {
        public abstract void SetToDefaults();

        public virtual bool PrepareCommit() => true;
    }
}
