using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Parameters;
using DALSARIO.MiTS.Common.VM.UserSettings;
using DALSARIO.Networks.VM.Parameters;
using DrainageLongSection = DALSARIO.DraNet.Data.Parameters.Detailing.LongSectionParams;
using MiTSParameters = DALSARIO.MiTS.Data.Parameters.Parameters;
using SewerageLongSection = DALSARIO.SewNet.Data.Parameters.Detailing.LongSectionParams;
using Settings = DALSARIO.MiTS.Common.Data.UserSettings.UserSettings;
using WaterLongSection = DALSARIO.LoopWin.Data.Parameters.Detailing.LongSectionParams;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// The pages of the MiTS parameters: the common ones, then the import settings and the long
    /// sections of the pipe networks.
    /// </summary>
    public class MiTSParametersDefinition : ParametersDefinition<MiTSParameters>
    {
        /// <summary>
        /// Each page model is created once per definition. The tree shows the same instances that
        /// Load and Save use.
        /// </summary>
        private readonly ImportUnitSettingsVM _units = new ImportUnitSettingsVM();
        private readonly PolyImportVM _shapes = new PolyImportVM();
        private readonly PipeEntityImportVM _edges = new PipeEntityImportVM();
        private readonly LongSectionVM<DrainageLongSection> _drainage = new LongSectionVM<DrainageLongSection>();
        private readonly LongSectionVM<SewerageLongSection> _sewerage = new LongSectionVM<SewerageLongSection>();
        private readonly LongSectionVM<WaterLongSection> _water = new LongSectionVM<WaterLongSection>();

        public MiTSParametersDefinition(ProjectState state) : base(state)
        {
        }

        /// <summary>
        /// This is the file type under which the parameters are stored.
        /// </summary>
        public override FileExtension Extension => new FileExtension("mitsp") { Description = "MiTS Parameters" };

        protected override IEnumerable<TreeItem> CreateTreeItems()
        {
            // Every call yields new tree items but reuses the same page models, so the pages'
            // state survives a rebuilt tree.
            foreach (var item in base.CreateTreeItems())
                yield return item;
            yield return new TreeItem
            {
                Header = "Import",
                SubItems = new[]
                {
                    new TreeItem { Header = "Units", Content = _units },
                    new TreeItem { Header = "Shapes", Content = _shapes },
                    new TreeItem { Header = "Edge Entity", Content = _edges },
                }
            };
            yield return new TreeItem
            {
                Header = "Long Section",
                SubItems = new[]
                {
                    new TreeItem { Header = "Drainage", Content = _drainage },
                    new TreeItem { Header = "Sewerage", Content = _sewerage },
                    new TreeItem { Header = "Water Distribution", Content = _water },
                }
            };
        }

        /// <summary>
        /// Each page reads the same part of the parameters that CustomSaveTo writes. A page added
        /// to one method needs the matching line in the other, or it will not round-trip.
        /// </summary>
        protected override void CustomLoadFrom(MiTSParameters data)
        {
            _units.Load(data.ImportSettings.Units);
            _shapes.Load(data.ImportSettings.PolyImports);
            _edges.Load(data.ImportSettings.PipeImportSettings);
            // Drainage and sewerage keep their long section under Output, while water keeps it
            // under Detailing.
            _drainage.Load(data.Drainage.Output.LongSection);
            _sewerage.Load(data.SewNet.Output.LongSection);
            _water.Load(data.LoopWin.Detailing.LongSection);
        }

        protected override void CustomSaveTo(MiTSParameters data, string projectDir)
        {
            _units.Save(data.ImportSettings.Units);
            _shapes.Save(data.ImportSettings.PolyImports);
            _edges.Save(data.ImportSettings.PipeImportSettings);
            _drainage.Save(data.Drainage.Output.LongSection);
            _sewerage.Save(data.SewNet.Output.LongSection);
            _water.Save(data.LoopWin.Detailing.LongSection);
        }
    }

    /// <summary>
    /// The Options tab's parameters: the open project's, or the defaults of the user settings while
    /// no project is open.
    /// </summary>
    public class MiTSParametersContentVMFactory : IParametersContentVMFactory
    {
        private readonly ParametersContentVM<MiTSParameters>.Factory _content;
        private readonly ProjectState _state;

        public MiTSParametersContentVMFactory(ParametersContentVM<MiTSParameters>.Factory content, ProjectState state)
        {
            _content = content;
            _state = state;
        }

        /// <summary>
        /// The project's parameters are cast to MiTSParameters, so parameters of another type throw
        /// InvalidCastException. Every call builds a new definition with its own page models.
        /// </summary>
        public ParametersContentVM Create(IProject project) =>
            _content(new MiTSParametersDefinition(_state), (MiTSParameters)project.Parameters, project.ProjectFolder());

        /// <summary>
        /// Default settings have no project folder, so null is passed in place of one.
        /// </summary>
        public ParametersContentVM Create(Settings settings) =>
            _content(new MiTSParametersDefinition(_state), (MiTSParameters)settings.DefaultParameters, null);
    }

    /// <summary>
    /// The program settings' pages, those common to the programs.
    /// </summary>
    public class MiTSUserSettingsDefinition : UserSettingsDefinition<Settings>
    {
        /// <summary>
        /// No pages are added, so only the base definition's pages are shown.
        /// </summary>
        public MiTSUserSettingsDefinition(MessageBoxService msgSrv) : base(msgSrv)
        {
        }

        public override FileExtension Extension => new FileExtension("mitsset") { Description = "MiTS User Settings" };
    }

    public class MiTSUserSettingsContentVMFactory : IUserSettingsContentVMFactory
    {
        private readonly ParametersContentVM<Settings>.Factory _content;
        private readonly MessageBoxService _msgSrv;

        public MiTSUserSettingsContentVMFactory(ParametersContentVM<Settings>.Factory content, MessageBoxService msgSrv)
        {
            _content = content;
            _msgSrv = msgSrv;
        }

        /// <summary>
        /// Settings have no project folder, so null is passed.
        /// </summary>
        public ParametersContentVM Create(Settings settings) => _content(new MiTSUserSettingsDefinition(_msgSrv), settings, null);
    }
}
