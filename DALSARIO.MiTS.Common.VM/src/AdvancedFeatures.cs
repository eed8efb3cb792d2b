/*
 * Abstract base for advanced-feature checks; it keeps the protection object for subclasses, which
 * decide for each feature whether it is enabled.
 */
namespace DALSARIO.MiTS.Common.VM
{
	public abstract class AdvancedFeatures : IAdvancedFeatures
	{
		protected readonly DALSARIO.Protection.Protection Protection;

		protected AdvancedFeatures(DALSARIO.Protection.Protection protection)
		{
			this.Protection = protection;
		}

		#region Implementation of IAdvancedFeatures

		public abstract bool IsEnabled(AdvancedFeatureList currentFeature);

		#endregion
	}
}
