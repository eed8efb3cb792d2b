using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.Windows.PropertyGrid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors
{
    /// <summary>An editor whose value can be stepped on by a double click (the next item of a list, a check box flipped).</summary>
    public interface IToggleEditor
    {
        bool CanToggle { get; }
        void Toggle();
    }

    /// <summary>
    /// An editor made of one control whose value property is bound to the property item; it keeps
    /// the key handler it added so that detaching removes it.
    /// </summary>
    public interface ITypeEditorEx : ITypeEditor
    {
        Control UIElement { get; }
        DependencyProperty ValueProperty { get; }
        KeyEventHandler PreviewKeyDownHandler { get; set; }
    }

    /// <summary>The enum types for which converters are known.</summary>
    public interface IEnumConverters
    {
        IEnumerable<Type> KnownTypes { get; }
    }

    /// <summary>The view model of an edit dialog; Result is the edited value.</summary>
    public interface IEditDialogVM : DALSARIO.MiTS.Common.VM.IDialogVM
    {
        object Result { get; }
    }
}
