/*
 * Builds a property grid combo box whose items come from the current drop-down value's Options.
 * Each option is wrapped by the caller-supplied constructor, together with the full option list,
 * and shown through a drop-down list converter.
 */
using System.Windows.Data;
using Syncfusion.Windows.PropertyGrid;
using System.Linq;
using DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors;
using System.Collections;
using System;
using System.Collections.Generic;
namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors
{
    public abstract class ComboBoxEditorEx<DD, T> : ComboBoxEditor where DD : DropDownList<T>
    {
        private Func<T, IEnumerable<T>, DD> _dropDownConstructor;
        public ComboBoxEditorEx(Func<T, IEnumerable<T>, DD> dropdownConstructor)
        {
            _dropDownConstructor = dropdownConstructor;
        }
        protected override IValueConverter Converter => new DropDownListConverter<DD, T>();
        protected override IEnumerable GetItemSource(PropertyItem info)
        {
            DD value = (DD)info.Value;

            // If the value or its Options is null, this returns null rather than an empty
            // sequence.
            return value?.Options?.Select(d => _dropDownConstructor(d, value.Options));
        }
    }
}
