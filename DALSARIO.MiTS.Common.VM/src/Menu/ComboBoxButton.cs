using System.Collections.ObjectModel;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Menu
{
    /// <summary>
    /// Represents a control that is commonly used as Modifier to something in Ribbon Buttons.
    /// </summary>
    /// <example>
    /// XLOOKUP(HorzAlignment)... HorzAlignment for example is a modifier for XLOOKUP. Modifier can be any type, 
    /// that is why, for this type, the SelectItem is of type object instead of a specific type(which is the difference between this and LabeledComboBoxButton).
    /// </example>
    public class ComboBoxButton : ObservableObject, IRibbonItem
    {
        public string DisplayMemberPath { get; set; }

        public bool IsEditable { get; set; }

        public virtual bool IsEnabled => true;
        /// <summary>
        /// A new empty collection is returned on every read, so items added to it are lost.
        /// Subclasses must override this to supply real choices.
        /// </summary>
        public virtual ObservableCollection<object> Items => new ObservableCollection<object>();

        /// <summary>
        /// Typed as object because a modifier can be of any type.
        /// </summary>
        public virtual object SelectedItem
        {
            get => Get<object>();
            set => Set(value);
        }
    }

    /// <example>
    /// XLOOKUP(HorzAlignment)... HorzAlignment for example, is a modifier for XLOOKUP. For such kind of boxes where the modifier is encapsulated in something like an enum,
    /// we should use this class since the editbox allows you to type in anything that it wants.
    /// </example>
    public class LabeledComboBoxButton : ComboBoxButton
    {
        public string Label { get; set; }
    }
}
