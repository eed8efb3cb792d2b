/*
 * Resets the cut-section result and notifies the project when cut lines or cut-section master
 * strings change. Delegator attributes forward item-level property changes from both collections
 * to the placeholder properties MasterStringMonitor, MarkMonitor and DisplayMonitor, which arrive
 * in OnMyPropertyChanged. Changes to marks, lines or master strings drop the cached cut sections.
 * Display toggles (ShowFull, ShowMark) only notify. The RaisePropertyChanged calls in the
 * constructor come before _isInitialized is set, so they trigger neither a reset nor a
 * notification.
 */
using System.ComponentModel;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.EW3D.Data.ChangeMonitors
{
    using CutSections = DALSARIO.EW3D.Data.Result.CutSections;
    public class CutLinesMonitor : ObservableObject
    {
        private readonly IProjectMonitorData _data;
        private readonly IEW3DResults _results;
        private bool _isInitialized;
        private CutLineCollection CutLines { get; }
        private CutSectionMasterStringCollection CutSectionMasterStrings { get; }

        public CutLinesMonitor(
            IEW3DProject project,
            IEW3DResults results,
            IProjectMonitorData data)
        {
            _data = data;
            _results = results;
            CutLines = project.CutLinesHolder.CutLines;
            RaisePropertyChanged(nameof(CutLines));
            CutSectionMasterStrings = project.CutLinesHolder.CutSectionMasterStrings;
            RaisePropertyChanged(nameof(CutSectionMasterStrings));
            _isInitialized = true;
        }

        [Delegator(nameof(CutSectionMasterStrings), "**items**", "")]
        private object MasterStringMonitor => null;

        [Delegator(nameof(CutLines), "**items**", nameof(CutLine.Mark))]
        [Delegator(nameof(CutLines), "**items**", nameof(CutLine.Lines))]
        private object MarkMonitor => null;

        /// <summary>
        /// Display flags change only how items are drawn, so they route to DisplayMonitor, which
        /// notifies without discarding cut sections.
        /// </summary>
        [Delegator(nameof(CutSectionMasterStrings), "**items**", nameof(CutSectionMasterString.DisplayProperties), "ShowFull")]
        [Delegator(nameof(CutSectionMasterStrings), "**items**", nameof(CutSectionMasterString.DisplayProperties), "ShowMark")]
        [Delegator(nameof(CutLines), "**items**", nameof(CutLine.DisplayProperties), "ShowFull")]
        [Delegator(nameof(CutLines), "**items**", nameof(CutLine.DisplayProperties), "ShowMark")]
        private object DisplayMonitor => null;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (!_isInitialized)
            {
                return;
            }
            // Only geometry-related changes reset CutSection. Every change after initialization
            // still reaches NotifyChange.
            if (args.PropertyName is nameof(MarkMonitor) or nameof(MasterStringMonitor))
            {
                _results.CutSection = new Result<CutSections>();
            }
            _data.NotifyChange();
        }
    }
}
