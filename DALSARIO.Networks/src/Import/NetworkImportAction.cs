/*
 * Turns the selected drawing layers into network edges and adds them to a network container.
 * ImportTask collects the dialog's settings into ImportOptions, including the coordinate, value
 * and length converters supplied by the base tracing action. It creates an importer from the
 * factory, reads all edges from the document and checks them against the input limit. Only then
 * does it add them through an ImportAction executed by the action manager. If the limit check
 * fails, the network is left unchanged and the task reports false.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.VM.Dialogs.Import;
using DALSARIO.Networks.Actions;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputModes;
using DALSARIO.VectorDrawUtilities.Convertor;
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.Utilities.Measurements;
using Unit = DALSARIO.Utilities.Measurements.Unit;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM;

namespace DALSARIO.Networks.Import
{
    public class NetworkImportAction<E,N>: TracingImportAction<NetworkImportSubViewVM> 
        where E : class, IEdge<N> 
        where N:class,INode
    {
        private readonly INetworkContainer<E, N> _network;
        private readonly NetworkImporterFactory<E,N> _importer;
        private readonly IInputLimit _inputLimit;

        public NetworkImportAction(IInputLimit inputLimit,INetworkContainer<E, N> network, 
            NetworkImporterFactory<E,N> importer, NetworkImportSubViewVM tracingContent,
            object doc, IActionManager actionManager, ImportUnitSettings importSettings, 
            UserSettingsManager userSettings, IProgress progress, IDialogService diagService) 
            : base(tracingContent, doc, actionManager, importSettings, userSettings, progress,diagService)
        {
            _inputLimit = inputLimit;
            _network = network;
            _importer = importer;
        }

        /// <summary>
        /// The limit's maximum length is held in metres; it is converted to the drawing's XY
        /// unit so it can be compared with drawing lengths.
        /// </summary>
        private double ConvertMaxLength(double maxLength)
        {
            return Measurement.Convert(maxLength, Unit.Meter, TracingContent.DrawingScale.XYScaleUnit);
        }

        /// <summary>
        /// The task name is fixed to "Networks" for every edge and node type this action is built
        /// with.
        /// </summary>
        protected override string TaskName { get { return "Networks"; } }

        /// <summary>
        /// All edges go into a single ImportAction, so the whole import is executed through the
        /// action manager as one action rather than edge by edge.
        /// </summary>
        private void AddEdges(IEnumerable<E> edges,ImportOptions options)
        {
            var action = new ImportAction<N, E>(edges, _network,options);
            ActionManager.ExecuteAction(action);
        }

        protected override bool ImportTask()
        {
            // Only layers the user marked as imported are named. The origin goes through
            // ConvertPoint, so it lands in the same units as the transformed drawing points it is
            // later subtracted from.
            var options = new ImportOptions(TracingContent.LayersVM.AllLayers.Where(p => p.IsImported).Select(p => p.Name), _inputLimit)
            {
                Origin = ConvertPoint(TracingContent.OriginSelectionVM.Origin),
                Tolerance = TracingContent.SnappingDistance,
                TreatPolylineAsSingleEntity = TracingContent.TreatPolyLineAsSingleEntity,
                ImportZLevel = TracingContent.ImportZLevel,
                ReorientEdge = TracingContent.ReorientEdge,
                ILIterate = TracingContent.ILIterate,
                TransformPoint = ConvertPoint,
                TransformValue = ConvertValue,
                TransformMaxLength = ConvertMaxLength
            };

            // ToList runs the lazy importer exactly once. The limit check and AddEdges therefore
            // see the same edge and node objects, and a second enumeration does not rebuild them
            // with fresh nodes.
            var edges = _importer.Create(options).Import(Document).ToList();

            // The measure handed to the limit check is the sum of squared edge lengths. For
            // example, two edges of lengths 3 and 4 give 9 + 16 = 25.
            if (WithinLimitsChecking(edges, ent => ent.Sum(res => Math.Pow(res.Length, 2)), _network.UtilityName) == false)
            {
                return false;
            }

            AddEdges(edges, options);

            return true;
        }
    }
}
