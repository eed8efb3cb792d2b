/*
 * Drop-down wrapper that also carries a button view model for editing properties beside the list.
 */
using System.Collections.Generic;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.Controls;

namespace DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors
{
    public abstract class DropDownListEdit<T>
        : DropDownList<T>
    {
        /// <summary>
        /// Supplied by the caller and only stored here.
        /// </summary>
        public EditPropertiesDiagButtonVM Properties { get; }

        protected DropDownListEdit(T val, IEnumerable<T> types, EditPropertiesDiagButtonVM properties)
            : base(val, types)
        {
            Properties = properties;
        }
    }
}
