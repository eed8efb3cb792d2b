/*
 * Drives a parameters dialog. The generic class holds one data object, pushes it into a definition
 * at construction, and moves values between the definition, files and that object. Load reads a
 * file into the same object, Save writes a prepared copy to a file, and Commit writes the
 * definition's values into the object itself. The abstract base exposes the definition's item tree
 * and walks it to validate or reset each section.
 */
using System.Collections.Generic;
using System.Linq;

using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class ParametersContentVM<T> : ParametersContentVM
        where T : IMESSerializable
    {
        private readonly IParametersDefinition<T> _definition;
        private readonly IFileDialogProvider _fileProvider;
        private readonly ISerializer _serializer;

        private readonly T _internalData;
        private readonly string _projDir;

        public ParametersContentVM(IParametersDefinition<T> definition, T internalData, string projDir, IFileDialogProvider fileProvider, ISerializer serializer) : base(definition)
        {
            _definition = definition;
            _fileProvider = fileProvider;
            _serializer = serializer;

            _internalData = internalData;
            _projDir = projDir;

            LoadFromInternalData();
        }

        public override void Commit()
        {
            // Writes straight into the object passed at construction, while Save writes into a
            // clone.
            _definition.SaveTo(_internalData, _projDir);
        }

        public override void Load()
        {
            var pars = _definition.Extension.Yield().Concat(_definition.AdditionalExtensions).ToList();
            // Pairs each description with its pattern; a main extension "abc" described as "A
            // files" yields "A files|*.abc".
            var filter = string.Join("|", pars.Select(e => e.Description + "|*." + e.Extension));

            if (_definition.AdditionalExtensions.Any())
            {
                // Adds one entry matching every supported extension at once, such as "All
                // supported files|*.abc;*.xyz".
                var additionalTypes = "All supported files|" + string.Join(";", pars.Select(e => "*." + e.Extension));
                filter += "|" + additionalTypes;
            }

            var options = new FileDialogOptions()
            {
                Filter = filter,
            };
            var path = _fileProvider.ShowOpenFileDialog(options);
            // A null path means the dialog was cancelled, and the data stays untouched.
            if (path == null)
                return;

            LoadFromSurrogateData(_serializer.Read<T>(path));
        }

        internal void LoadFromSurrogateData(T surrogateData)
        {
            // Copies into the existing object instead of replacing it, so Commit keeps writing to
            // the same reference.
            _internalData.CopyFrom(surrogateData);
            LoadFromInternalData();
        }

        private void LoadFromInternalData()
        {
            _definition.LoadFrom(_internalData);
        }

        public override void Save()
        {
            var options = new FileDialogOptions()
            {
                FileName = _definition.DefaultFileName,
                Filter = _definition.Extension.Description + "|*." + _definition.Extension.Extension,
            };
            var path = _fileProvider.ShowSaveFileDialog(options);
            if (path == null) return;

            // Serializes the current edits without committing them to the internal data.
            var data = PrepareCommitData();

            // Appends the extension unless the path already ends with its text; "report" becomes
            // "report.abc".
            _serializer.Write(data, path.EndsWith(_definition.Extension.Extension) ? path : path + "." + _definition.Extension.Extension);
        }

        internal T PrepareCommitData()
        {
            var data = _internalData.CreateClone();
            _definition.SaveTo(data, _projDir);
            return data;
        }

        /// <summary>
        /// Takes only definition, data and directory. The dialog provider and serializer must come
        /// from whoever supplies the delegate.
        /// </summary>
        public delegate ParametersContentVM<T> Factory(IParametersDefinition<T> definition, T internalData, string projDir);
    }

    public abstract class ParametersContentVM : ObservableObject
    {
        private readonly IParametersDefinition _definition;

        public ParametersContentVM(IParametersDefinition definition)
        {
            _definition = definition;
        }

        public IEnumerable<TreeItem> TreeItems => _definition.Items;

        public TreeItem SelectedItem
        {
            // Falls back to the first top-level item while nothing is selected, or null for an
            // empty tree.
            get => Get<TreeItem>() ?? TreeItems.FirstOrDefault();
            set => Set(value);
        }

        public abstract void Commit();
        public abstract void Save();
        public abstract void Load();

        public bool PrepareCommit()
        {
            return PrepareRecursive(TreeItems);
        }

        /// <summary>
        /// Walks depth-first and stops at the first content that rejects the commit. Null lists
        /// count as empty, and sub-items must be TreeItem instances or the cast throws.
        /// </summary>
        private bool PrepareRecursive(IEnumerable<TreeItem> treeItems)
        {
            if (treeItems == null) return true;

            foreach (var item in treeItems)
            {
                if (item.Content != null && !item.Content.PrepareCommit()) return false;
                if (!PrepareRecursive(item.SubItems?.Cast<TreeItem>())) return false;
            }
            return true;
        }
        
        public void SetDefaults()
        {
            DoRecursive(TreeItems, c => c.SetToDefaults());
        }

        private void DoRecursive(IEnumerable<TreeItem> treeItems, System.Action<IParameterContent> action)
        {
            if (treeItems == null) return;
            foreach (var item in treeItems)
            {
                // An item that itself implements IParameterContent is reset directly, on top of
                // the action run on its Content.
                if (item is IParameterContent content) content.SetToDefaults();
                if (item.Content != null) action(item.Content);
            
                DoRecursive(item.SubItems?.Cast<TreeItem>(), action);
            }
        }
    }
}
