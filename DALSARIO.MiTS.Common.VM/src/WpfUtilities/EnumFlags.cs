using System;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.WpfUtilities
{
    /// <summary>
    /// A flags value that a view edits one flag at a time: the indexer tells and sets whether a
    /// flag is on.
    /// </summary>
    public class EnumFlags<T> : ObservableObject where T : struct, Enum
    {
        public EnumFlags(T value)
        {
            Value = value;
        }

        public T Value
        {
            get => Get<T>();
            set => Set(value);
        }

        public bool this[T flag]
        {
            get => Value.HasFlag(flag);
            set
            {
                var bits = Convert.ToInt64(Value);
                var flagBits = Convert.ToInt64(flag);
                Value = (T)Enum.ToObject(typeof(T), value ? bits | flagBits : bits & ~flagBits);
                RaisePropertyChanged("Item[]");
            }
        }
    }

    /// <summary>
    /// A node of a tree view: its header and tooltip, and the nodes under it (null for a leaf).
    /// </summary>
    public interface ITreeItem
    {
        string Header { get; }

        string ToolTip { get; }

        System.Collections.Generic.IEnumerable<ITreeItem> SubItems { get; }
    }
}
