/*
 * Reports one error whenever the survey point collection is empty, and clears it once points
 * exist, rechecking after every collection change.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.MiTS.Common.Data.Verification;
using System.Collections.Specialized;
using System.Linq;

namespace DALSARIO.EW3D.Engine.Verifiers {
	public class SurveyPointsVerification : VerificationBase {
		private readonly SurveyPointCollection _collection;
		private readonly string _name;

		public SurveyPointsVerification(SurveyPointCollection collection, string name) {
			_collection = collection;
			_name = name;
			CollectionChangedEventManager.AddHandler(collection, OnCollectionChanged);
			Update();
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			Update();
		}

		private void Update() {
			ClearOutputs();
			if (!_collection.Any()) {
				var message = "There are no survey points defined";
				// With a null name the message simply ends with a period; with the name "G1" it
				// becomes "There are no survey points defined for survey point group [G1]".
				if (_name == null) message += ".";
				else {
					message += " for survey point group [" + _name + "]";
				}
				AddOutput(new VerificationOutput(message, VerificationOutput.Level.Error, null, "define enough surveyor points for " + _name + " by going to Surveyor Point in the menu and click on " +
					"Import/Manage Icon"));
			}
		}
	}
}
