/*
 * Runs the mapping checks for a DALSARIO verification pass. A cross-module duplicate check on
 * Civil 3D network mappings runs first, and the module-specific steps listed in AllVerifies run
 * after it.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    public abstract class DALSARIOVerificationBase
    {
        private readonly ParamSettings _paramSettings;

        protected DALSARIOVerificationBase(ParamSettings paramSettings)
        {
            _paramSettings = paramSettings;
        }

        private IEnumerable<VerificationOutput> C3DNetworkMappingDuplicateCheck()
        {
            var c3dEntities = _paramSettings.DrainageNetworks.NetworkGroupInfos.Select(ng => ng.Civil3DNetwork)
                .Concat(_paramSettings.SewageNetworks.NetworkGroupInfos.Select(ng => ng.Civil3DNetwork));

            // Unmapped entries equal to EntityC3DInfo.Default are skipped, so blank rows never
            // count as duplicates. Only drainage and sewage groups are compared. For example, if
            // both a drain group and a sewage group map "Net1", an error with Mark "Net1" is
            // produced.
            foreach (var c3d in c3dEntities.Where(nn => nn != EntityC3DInfo.Default).Duplicates(c3d => c3d.Name))
            {
                yield return new VerificationOutput()
                {
                    CivilType = CivilEntityType.Drainage,
                    Mark = c3d.Name,
                    Message = $"Civil 3D network {c3d.Name} is defined in multiple places across Drain and Sewage pipe mapping",
                    Suggestion = "Ensure that all Civil 3D network is defined only once, across Drain and Sewage pipe mapping",
                    Type = VerificationOutput.Level.Error,
                    VerificationTypeEnum = VerificationTypeEnum.EDuplicatedNetworkMapping
                };
            }
        }

        public List<VerificationOutput> Verify()
        {
            // This is a lazy iterator: Any runs the check once and ToList runs it again.
            var duplicateOutput = C3DNetworkMappingDuplicateCheck();
            // Every output from the duplicate check is an Error, so any duplicate returns those
            // outputs alone and skips all of AllVerifies.
            if (duplicateOutput.Any(dc => dc.Type == VerificationOutput.Level.Error))
            {
                return duplicateOutput.ToList();
            }
            List<VerificationOutput> outputs = new List<VerificationOutput>();
            // Each step's Verify must run before its Outputs are read.
            foreach (var verify in AllVerifies)
            {
                verify.Verify();
                outputs.AddRange(verify.Outputs);
            }
            return outputs;
        }

        protected abstract List<VerifyBase> AllVerifies { get; }
    }
}
