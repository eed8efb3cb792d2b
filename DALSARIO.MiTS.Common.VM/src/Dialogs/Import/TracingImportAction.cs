/*
 * Base for the import step of a tracing import. DoImport runs the subclass's ImportTask under the
 * IProgress monitor, labelled with TaskName, and returns the task's bool result. Subclasses call
 * WithinLimitsChecking to ask for confirmation when the imported area falls outside the configured
 * range. They use the ConvertValue and ConvertPoint helpers to turn drawing coordinates into
 * metres, using the units of TracingContent's drawing scale. Document, the action manager, user
 * settings and the dialog service are held for subclasses and callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALSARIO.Geometry;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Measurements;

namespace DALSARIO.MiTS.Common.VM.Dialogs.Import
{
    /// <summary>
    /// Lets callers start an import and reach its document without knowing the tracing option type.
    /// </summary>
    public interface ITracingImportAction
    {
        object Document { get; }

        /// <summary>
        /// Perform import asynchronously.
        /// </summary>
        /// <returns>whether import is done successfully</returns>
        Task<bool> DoImport();
    }

    public abstract class TracingImportAction<T> : ITracingImportAction where T : ITracingOptionVM
    {
        public T TracingContent { get; }
        private readonly ImportUnitSettings _importUnitSettings;
        protected readonly UserSettingsManager UserSettings;
        protected readonly IProgress Progress;
        private readonly IDialogService _diagService;
        protected abstract string TaskName { get; }

        /// <summary>
        /// Performs the import and returns whether it succeeded; DoImport invokes it through the
        /// progress monitor.
        /// </summary>
        protected abstract bool ImportTask();

        public object Document { get; }
        protected TracingImportAction(T tracingContent, object doc, Library.ActionsManager.Interfaces.IActionManager actionManager, ImportUnitSettings importSettings, UserSettingsManager userSettings, IProgress progress, IDialogService diagService)
        {
            TracingContent = tracingContent;
            _importUnitSettings = importSettings;
            Document = doc;
            ActionManager = actionManager;
            UserSettings = userSettings;
            Progress = progress;
            _diagService = diagService;
        }

        protected Library.ActionsManager.Interfaces.IActionManager ActionManager { get; }

        public async Task<bool> DoImport()
        {
            // The task is wrapped so the progress monitor can run it, and Result is read only
            // after the monitor's task has been awaited.
            var simpleProgressMonitored = new SimpleProgressMonitored<bool>(ImportTask, $"Importing {TaskName}");
            await Progress.Monitor(simpleProgressMonitored);
            return simpleProgressMonitored.Result;
        }

        protected bool WithinLimitsChecking<U>(IEnumerable<U> entities, Func<IEnumerable<U>, double> areaFunc, string title)
        {
            // The sequence is materialised once, so Any and areaFunc do not enumerate a lazy
            // source twice; an existing array is reused as is.
            var array = entities as U[] ?? entities.ToArray();

            // An empty import counts as within limits, and no dialog is shown.
            if (!array.Any())
                return true;

            var areaInMis = areaFunc(array);
            // areaFunc is expected to give square metres, the unit the limits are stored in; for
            // example, 2,500,000 m² is shown as 2.5 km² as well.
            var areaInSqKm = areaInMis / 1000000.0;
            // Both bounds are exclusive. An area equal to MinAreaChecking or MaxAreaChecking
            // passes without a prompt, while with a minimum of 100 an area of 50 prompts.
            if (areaInMis < _importUnitSettings.MinAreaChecking || areaInMis > _importUnitSettings.MaxAreaChecking)
            {
                var confirmationVm = ConfirmationDialogVM.CreateYesNoDialog();
                confirmationVm.Title = title;
                // The maximum is shown in km² by dividing by 1000², so 2,000,000 is shown as 2.
                confirmationVm.Content = $"The area of import is usually between {_importUnitSettings.MinAreaChecking} m^2 and {_importUnitSettings.MaxAreaChecking /Math.Pow(1000,2)} km^2, " + 
                                         $"but yours is {areaInMis} m^2, or ({areaInSqKm})km^2. Are you sure this is correct, and not due to scaling mis-specification?";
                confirmationVm.YesContent = "Yes, it's correct";
                confirmationVm.NoContent = "I'll like to go back to change the scale";
                // Yes returns true and the import goes on; No or a null dialog result returns
                // false.
                return _diagService.ShowDialog(confirmationVm).GetValueOrDefault();
            }

            return true;
        }

        protected double ConvertValue(double value, Unit currentUnit)
        {
            // The target unit is always Unit.Meter, so, for example, 150 in centimetres gives 1.5.
            return Measurement.Convert(value, currentUnit, Unit.Meter);
        }

        protected double ConvertValue(double value)
        {
            return ConvertValue(value, TracingContent.DrawingScale.XYScaleUnit);
        }

        protected PointD ConvertPoint(PointD point)
        {
            return new PointD(
                ConvertValue(point.X, TracingContent.DrawingScale.XYScaleUnit),
                ConvertValue(point.Y, TracingContent.DrawingScale.XYScaleUnit));
        }

        protected Point3D ConvertPoint(Point3D p)
        {
            // Only a ThreeDDrawingScaleVM carries ZScaleUnit, so Z is converted separately. For
            // example, with X and Y in millimetres and Z in centimetres, (1000, 2000, 50) becomes
            // (1, 2, 0.5).
            if (TracingContent.DrawingScale is ThreeDDrawingScaleVM)
            {
                return new Point3D(
                    ConvertValue(p.X, TracingContent.DrawingScale.XYScaleUnit),
                    ConvertValue(p.Y, TracingContent.DrawingScale.XYScaleUnit),
                    ConvertValue(p.Z, ((ThreeDDrawingScaleVM) TracingContent.DrawingScale).ZScaleUnit));
            }
            else
            {
                // Any other drawing scale throws, so 3D points need a 3D scale, while 2D points go
                // through the PointD overload.
                throw new InvalidCastException("Drawing scale doesn't have proper casting");
            }
        }
    }
}
