/*
 * Verification view model for entities. It passes its services to the generic VerificationVM base
 * and supplies a factory that wraps each output item in an EntityVerificationOutputVM.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Verification;
using DALSARIO.MiTS.Common.VM.Verification.AutoFix;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.Data.UserSettings;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
	/// <summary>
	/// Viewmodel to display verifications
	/// </summary>
	public class EntityVerificationVM : VerificationVM<EntityVerificationOutputVM>
	{
		public EntityVerificationVM(Data.Verification.Verification model, ISynchronizationContexter synchronizationContexter, IAutoFix autoFix, UserSettingsManager manager, IActionMonitor actionMonitor, LoggerHelpers axProp) : base(model, synchronizationContexter, autoFix, manager, o => new EntityVerificationOutputVM(o), actionMonitor, axProp)
		{
		}
	}
}
