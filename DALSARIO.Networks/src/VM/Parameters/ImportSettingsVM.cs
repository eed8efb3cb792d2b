/*
 * Groups the import parameters under one tree node headed "Import" with three child nodes, each
 * showing one child view model as its content. Load copies each part of a NetworkImportParameters
 * into its matching child. Save writes the children back into the same parts of the object passed
 * in, so the caller owns the data object and supplies it to both calls.
 */
using DALSARIO.MiTS.Common.VM.Parameters;
using DALSARIO.Networks.Parameters;

namespace DALSARIO.Networks.VM.Parameters
{
    public class ImportSettingsVM : TreeItem
    {
        private readonly PolyImportVM _polyImports;
        private readonly ImportUnitSettingsVM _unitSettings;
        private readonly PipeEntityImportVM _pipeEntityImport;

        public ImportSettingsVM()
        {
            _polyImports = new PolyImportVM();
            _unitSettings = new ImportUnitSettingsVM();
            _pipeEntityImport = new PipeEntityImportVM();

            Header = "Import";
            // The children are built once in the constructor; the same three instances are shown
            // in the tree and used by Load and Save, so edits made through the tree are what Save
            // writes.
            SubItems = new[]
                           {
                               new TreeItem {Header = "Units", Content = _unitSettings},
                               new TreeItem {Header = "Shapes", Content = _polyImports},
                               new TreeItem {Header = "Edge Entity", Content = _pipeEntityImport}
                           };
        }

        public void Load(NetworkImportParameters data)
        {
            _unitSettings.Load(data.Units);
            _polyImports.Load(data.PolyImports);
            _pipeEntityImport.Load(data.PipeImportSettings);
        }

        public void Save(NetworkImportParameters data)
        {
            _unitSettings.Save(data.Units);
            _polyImports.Save(data.PolyImports);
            _pipeEntityImport.Save(data.PipeImportSettings);
        }
    }
}
