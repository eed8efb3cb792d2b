/*
 * Serves as the action on the group mismatch error: Display ignores its parameter and sets the
 * analysis base surface to the database's currently active survey point group name.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Operation;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.EW3D.Engine.Verifiers {
	public class SurveyPointDifferentDisplay : IEntityDisplay {
		private readonly AnalysisSurfaceProvider _surfaceProvider;
		private readonly SurveyPointDatabase _database;

		public SurveyPointDifferentDisplay(SurveyPointDatabase database,AnalysisSurfaceProvider surfaceProvider) {
			_database = database;
			_surfaceProvider = surfaceProvider;
		}
		public void Display(object parameter) {
			_surfaceProvider.BaseSurface = _database.ActiveGroupName;
		}
	}
}
