/*
 * Returns a sequence of sub-objects for a given binding.
 */
using System.Collections.Generic;

namespace DALSARIO.Library.Mvvm.Bindings
{
    public interface ISubBindingCreator
    {
        IEnumerable<object> GetSubObjects<T>(CustomBindingBase<T> binding);
    }
}
