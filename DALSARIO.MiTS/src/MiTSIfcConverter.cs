using System.Collections.Generic;
using System.Linq;
using DALSARIO.DraNet.Data.BIM;
using DALSARIO.LoopWin.Data.BIM;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.BIM;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Data;
using DALSARIO.SewNet.Data.BIM;
using Xbim.Common.Step21;
using Xbim.Ifc;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// The BIM export's choices: the pipe networks of a MiTS project and its tracing drawing, all
    /// ticked at first. The options are read from the same entries that the dialog ticks.
    /// </summary>
    public class MiTSBIMExportables : IBIMExportablesProvider
    {
        public const string Drainage = "Drainage";
        public const string Sewerage = "Sewerage";
        public const string Water = "Water Distribution";
        public const string Tracing = "Tracing";

        public IEnumerable<BIMExportEntity> Exportables { get; } =
            new[] { Drainage, Sewerage, Water, Tracing }.Select(name => new BIMExportEntity(name)).ToList();

        public Dictionary<string, bool?> Options => Exportables.ToDictionary(e => e.Name, e => e.ShouldExport);
    }

    /// <summary>
    /// Exports the open MiTS project: the drains, sewers and water pipes of the ticked networks, and
    /// the tracing drawing when it is ticked.
    /// </summary>
    public class MiTSIfcConverter : IfcConverter
    {
        private readonly ProjectState _state;

        public MiTSIfcConverter(ProjectState state)
        {
            _state = state;
        }

        public override XbimSchemaVersion SchemaVersion => XbimSchemaVersion.Ifc4;

        protected override IEnumerable<IInfrastructureElementCreator> GetEntityCreators(IfcStore model, Dictionary<string, bool?> options)
        {
            var project = (Project)_state.CurrentProject.Data;
            if (IsTicked(options, MiTSBIMExportables.Drainage))
                yield return new DranetEntityCreator(project.Drainage, model);
            if (IsTicked(options, MiTSBIMExportables.Sewerage))
                yield return new SewerageEntityCreator(project.SewNet, model);
            if (IsTicked(options, MiTSBIMExportables.Water))
                yield return new LoopWinEntityCreator(project.LoopWin, model);
            if (IsTicked(options, MiTSBIMExportables.Tracing) && project.TracingData.IsLoaded)
                yield return new TracingElementCreator(model, project.TracingData.File, project.TracingData.ScaleUnit);
        }

        private static bool IsTicked(Dictionary<string, bool?> options, string name) =>
            options.TryGetValue(name, out var ticked) && ticked == true;
    }
}
