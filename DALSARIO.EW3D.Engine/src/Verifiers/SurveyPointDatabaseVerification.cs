/*
 * Checks that survey point groups exist and that the active group is the analysis base surface.
 * Update clears the outputs and re-evaluates whenever the database collection, the base surface or
 * the active group name changes. It can add up to two errors; the mismatch error carries a display
 * that, when invoked, makes the active group the base surface.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Operation;
using DALSARIO.MiTS.Common.Data.Verification;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.EW3D.Engine.Verifiers {
	public class SurveyPointDatabaseVerification : VerificationBase {
		private readonly SurveyPointDatabase _collection;
		private readonly AnalysisSurfaceProvider _surfaces;

		public SurveyPointDatabaseVerification(SurveyPointDatabase collection, AnalysisSurfaceProvider surfaces) {
			_collection = collection;
			_surfaces = surfaces;
			CollectionChangedEventManager.AddHandler(collection, OnCollectionChanged);
			// Both property subscriptions route to the same handler, because either change can
			// create or resolve the mismatch.
			PropertyChangedEventManager.AddHandler(surfaces, OnBaseSurfaceChanged, nameof(surfaces.BaseSurface));
			PropertyChangedEventManager.AddHandler(collection, OnBaseSurfaceChanged,
				nameof(SurveyPointDatabase.ActiveGroupName));
			Update();
		}

		private void OnBaseSurfaceChanged(object sender, PropertyChangedEventArgs e) {
			Update();
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			Update();
		}

		private void Update() {
			ClearOutputs();

			if (!_collection.Any()) {
				var message = "There are no survey point groups defined.";
				AddOutput(new VerificationOutput(message, VerificationOutput.Level.Error, null, "define at least one group to proceed with EW cutfill"));
			}

			// This check runs independently of the empty check, so an empty database can report
			// both errors at once.
			if (_collection.ActiveGroupName != _surfaces.BaseSurface) {
				var display = new SurveyPointDifferentDisplay(_collection, _surfaces);
				AddOutput(new VerificationOutput("Active survey point group [" + _collection.ActiveGroupName + "] is not the base surface for analysis.", 
					VerificationOutput.Level.Error, display, "You can change the Active survey point group at Survey Point mode->Property grid, or change the base surface at Terrain->Surface section. Or just click on me to change the Analysis Surface to Active Survey Point"));
			}
		}
	}
}
