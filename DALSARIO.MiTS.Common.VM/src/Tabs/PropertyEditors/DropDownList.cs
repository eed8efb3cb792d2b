/*
 * Wrapped editor value plus the options a drop-down offers. T must pass WrapperImpl's
 * nullable-or-reference check.
 */
using System.Collections.Generic;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors
{
    public abstract class DropDownList<T>
        : WrapperImpl<T>
    {
        public IEnumerable<T> Options { get; }

        protected DropDownList(T val, IEnumerable<T> types)
            : base(val)
        {
            Options = types;
        }
    }
}
