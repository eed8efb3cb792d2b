/*
 * Defines the shared sections of a master-parameter dialog and maps them to and from a data
 * object. The five shared section view models are public fields, and a null field is skipped in
 * the tree, in load and in save. Derived classes add their own sections through CreateTreeItems
 * and the two custom hooks, which run after the shared sections.
 */
using System.Collections.Generic;
using System.Linq;

using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    internal static class ParameterLiteralStrings
    {
        public static string DefaultsLiteral => "defaults";
    }

    public abstract class ParametersDefinition<T> : IParametersDefinition<T> where T : IMasterParameter
    {
        private List<TreeItem> _parametersTreeItem;

        protected ParametersDefinition(ProjectState projState)
        {
            // Fixed at construction: the open project's name, or "defaults" when no project is
            // open.
            DefaultFileName =
                projState.IsProjectOpen
                    ? projState.CurrentProject.Data.ProjectName()
                    : ParameterLiteralStrings.DefaultsLiteral;
        }

        public abstract FileExtension Extension { get; }

        protected abstract void CustomLoadFrom(T data);

        protected abstract void CustomSaveTo(T data, string projectDir);

        public ProjectInfoVM General = new ProjectInfoVM();
        public ExportVM ExportFormat = new ExportVM();
        public TracingSettingsVM TracingSettings = new TracingSettingsVM();
        public CompatibilityOptionsVM Compatibility = new CompatibilityOptionsVM();
        public TitleBlockInfoVM TitleBlockInfo = new TitleBlockInfoVM();

        public virtual IEnumerable<FileExtension> AdditionalExtensions => Enumerable.Empty<FileExtension>();
        public string DefaultFileName { get; }

        /// <summary>
        /// Built on first access and then cached, so setting a section field to null hides it only
        /// if done before then.
        /// </summary>
        public IEnumerable<TreeItem> Items => _parametersTreeItem ?? (_parametersTreeItem = CreateTreeItems().ToList());
        /// <summary>
        /// Only non-null sections produce an item, in this fixed order.
        /// </summary>
        protected virtual IEnumerable<TreeItem> CreateTreeItems()
        {
            if (General != null)
                yield return new TreeItem
                {
                    Header = "General",
                    Content = General
                };

            if (TracingSettings != null)
                yield return new TreeItem
                {
                    Header = "Tracing Setting",
                    Content = TracingSettings
                };

            if (ExportFormat != null)
                yield return new TreeItem
                {
                    Header = "Export Formats",
                    Content = ExportFormat
                };

            if (Compatibility != null)
                yield return new TreeItem
                {
                    Header = "Compatibility",
                    Content = Compatibility
                };

            if (TitleBlockInfo != null)
                yield return new TreeItem
                {
                    Header = "CAD Layout",
                    Content = TitleBlockInfo
                };
        }
        
        /// <summary>
        /// Shared sections load first, then the custom step, so it can rely on them being filled.
        /// </summary>
        public void LoadFrom(T data)
        {
            General?.Load(data.ProjectInfo, data.Backup);
            TracingSettings?.Load(data.TracingSetting);
            ExportFormat?.Load(data.ExportFormats);
            Compatibility?.Load(data.Compatibility);
            TitleBlockInfo?.Load(data.TitleBlock);

            CustomLoadFrom(data);
        }

        public void SaveTo(T data, string projectDir)
        {
            // The flag stays raised while every section, including the custom step, writes into
            // the data.
            data.IsUpdating = true;
            General?.Save(data.ProjectInfo, data.Backup);
            TracingSettings?.Save(data.TracingSetting);
            ExportFormat?.Save(data.ExportFormats);
            Compatibility?.Save(data.Compatibility);
            // Only this section also receives the project directory.
            TitleBlockInfo?.Save(data.TitleBlock, projectDir);

            CustomSaveTo(data, projectDir);
            data.IsUpdating = false;
        }
    }

}
