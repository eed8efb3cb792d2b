/*
 * Converts objects by looking up a handler registered for their exact runtime type, so a binding
 * can map view models to other objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.DefaultResources;

public abstract class LookupConverterBase<VM, RE> : IValueConverter
    where VM : notnull
{
    public readonly Dictionary<Type, Func<VM, RE>> Dict = new();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The lookup uses GetType(), so a derived type with no registration of its own falls
        // through even when its base type is registered.
        if(value is VM vm && Dict.TryGetValue(vm.GetType(), out var func))
        {
            return func(vm);
        }

        // Unmatched non-null values pass through unchanged, and null ends here as null.
        return value is VM ? value : null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    public void Register<VMChild>(Func<VMChild, RE> constructor) where VMChild : VM
    {
        // Dictionary.Add throws if the same type is registered twice.
        Dict.Add(typeof(VMChild), vm => constructor((VMChild)vm));
    }
}

public class LookupConverter : LookupConverterBase<object, object>
{
    public void Register<VM>(object value)
    {
        // Every value of this type maps to the same stored object, whatever that value contains.
        Dict.Add(typeof(VM), vm => value);
    }
}
