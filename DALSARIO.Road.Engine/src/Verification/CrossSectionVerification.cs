/*
 * Warns when a cross section lies off its road string or has no width. The two flags below are
 * derived values. OnMyPropertyChanged reacts to a change in either flag by passing the flag and
 * its warning to UpdateOutput.
 */
using System.ComponentModel;

using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Library.Mvvm;
using DALSARIO.Road.Data.Entities.CrossSections;
using DALSARIO.Road.Engine.EntityEngines;

namespace DALSARIO.Road.Engine.Verification
{
	public class CrossSectionVerification : VerificationBase
	{
		private RoadStringEngine Road { get; set; }

		private CrossSection CrossSection { get; set; }

		public CrossSectionVerification(RoadStringEngine road, CrossSection crossSection)
		{
			Road = road;
			RaisePropertyChanged("Road");

			CrossSection = crossSection;
			RaisePropertyChanged("CrossSection");
		}

		[Delegator("CrossSection", "Chainage")]
		[Delegator("Road","Length")]
		private bool IsOutsideBounds
		{
			// Outside means a chainage below 0 or above Road.Length, e.g. 120 on a road of length
			// 100. Chainages of exactly 0 or Road.Length count as inside. A null cross section is
			// never outside.
			get { return CrossSection != null && (CrossSection.Chainage < 0 || CrossSection.Chainage > Road.Length); }
		}

		[Delegator("CrossSection", "LeftLength")]
		[Delegator("CrossSection", "RightLength")]
		private bool IsEmpty
		{
			// Empty only when both lengths are exactly zero; a width on either side makes the
			// section non-empty. A null cross section is never empty.
			get { return CrossSection != null && (CrossSection.LeftLength == 0 && CrossSection.RightLength == 0); }
		}
		

		protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			base.OnMyPropertyChanged(sender, args);
			if (args.PropertyName == "IsOutsideBounds")
			{
				UpdateOutput(IsOutsideBounds,
				             new VerificationOutput(
					             "Cross section chainage is outside of the bounds of the road string.",
					             VerificationOutput.Level.Warning, null,
					             "move the chainage to be within the bounds of road string"));
			}
			else if (args.PropertyName == "IsEmpty")
			{
				UpdateOutput(IsEmpty,
				             new VerificationOutput(
					             "Cross section is empty.",
					             VerificationOutput.Level.Warning, null,
					             "define left and right length for cross section"));
			}
		}
	}
}
