using System.Linq;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    public abstract partial class NetworkSyncVerifyBase
    {
        /// <summary>
        /// Each running network may be mapped to one Civil 3D network only: every further group
        /// naming the same running network adds an error.
        /// </summary>
        protected void RunningNetworkUniqueDefinitionVerification()
        {
            var defined = NetworkGroupInfos.Where(ng => !string.IsNullOrEmpty(ng.DALSARIORunningNetwork));
            foreach (var duplicate in defined.Duplicates(ng => ng.DALSARIORunningNetwork))
            {
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    Mark = duplicate.DALSARIORunningNetwork,
                    Message = $"Running Network {duplicate.DALSARIORunningNetwork} is mapped to more than one Civil3D network",
                    Suggestion = $"Map {duplicate.DALSARIORunningNetwork} only once at {ModuleType} parameter settings",
                    Type = VerificationOutput.Level.Error,
                    VerificationTypeEnum = VerificationTypeEnum.EDuplicatedNetworkMapping
                });
            }
        }
    }
}
