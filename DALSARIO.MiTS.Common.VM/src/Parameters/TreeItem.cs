/*
 * One node of the parameters tree: a header and tooltip for display, an optional content section,
 * and child nodes. Each property raises change notifications on assignment.
 */
using System.Collections.Generic;

using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.WpfUtilities;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class TreeItem : ObservableObject, ITreeItem
    {
        public string Header
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ToolTip
        {
            get => Get<string>();
            set => Set(value);
        }

        public IParameterContent Content
        {
            get => Get<IParameterContent>();
            set => Set(value);
        }

        /// <summary>
        /// ParametersContentVM walks these by casting to TreeItem, so children must be TreeItem
        /// instances.
        /// </summary>
        public IEnumerable<ITreeItem> SubItems
        {
            get => Get<IEnumerable<ITreeItem>>();
            set => Set(value);
        }
    }
}
