using System;

namespace DALSARIO.MiTS.Common.VM.WpfUtilities.Attributes
{
    /// <summary>
    /// Shows a property as a drop-down in a generated grid column: the items come from the source
    /// registered under ItemSourceKey; SelectedValuePath and DisplayMemberPath pick what is stored
    /// and what is shown (empty: the item itself).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DropDownComboBoxAttribute : Attribute
    {
        public DropDownComboBoxAttribute(string itemSourceKey, string selectedValuePath = "", string displayMemberPath = "")
        {
            ItemSourceKey = itemSourceKey;
            SelectedValuePath = selectedValuePath;
            DisplayMemberPath = displayMemberPath;
        }

        public string ItemSourceKey { get; }
        public string SelectedValuePath { get; }
        public string DisplayMemberPath { get; }
        public bool AllowEditing { get; set; }
    }
}
