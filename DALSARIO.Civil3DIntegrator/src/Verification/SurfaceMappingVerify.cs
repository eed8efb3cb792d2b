/*
 * Checks surface mappings for one-to-one use and for missing values, returning error-level
 * VerificationOutput entries tagged as Surface. Verify first looks for DALSARIO surface names used
 * by more than one mapping, then for Civil 3D part families used more than once. It then reports
 * each mapping with no DALSARIO surface and each mapping with the default, unselected part family.
 * The private helpers take delegates for filter, key and display text. A mapping left out of a
 * duplicate check by its filter is caught by the matching missing-value check instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    public class SurfaceMappingVerify
    {
        public ObservableCollection<SurfaceMapping> SurfaceMappings { get; }

        public CivilEntityType ModuleType => CivilEntityType.Surface;

        public SurfaceMappingVerify(ObservableCollection<SurfaceMapping> surfaceMappings)
        {
            SurfaceMappings = surfaceMappings;
        }

        /// <summary>
        /// Adds one error per matching mapping, typed ESurfaceMappingNotDefined. For an empty
        /// DALSARIOSurface the Mark is blank and the message reads only " is not defined".
        /// </summary>
        private List<VerificationOutput> VerifyNullCase(Func<SurfaceMapping, bool> isNull, Func<SurfaceMapping, string> outputString)
        {
            var list = new List<VerificationOutput>();
            var invalid = SurfaceMappings.Where(isNull);
            foreach (var unDefinedMapping in invalid)
            {
                list.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.ESurfaceMappingNotDefined,
                    Type = VerificationOutput.Level.Error,
                    Mark = outputString(unDefinedMapping) ?? "",
                    Message = outputString(unDefinedMapping) + " is not defined",
                    Suggestion = "Go to Parameter dialog, make sure that you define for " + outputString(unDefinedMapping)
                });
            }
            return list;
        }

        /// <summary>
        /// Duplicates are typed ESurfaceMappingDuplicatedDefinition. The filter runs first, so
        /// empty names and unselected families never count as repeats of each other.
        /// </summary>
        private List<VerificationOutput> Verify(Func<SurfaceMapping, bool> isNotNull, Func<SurfaceMapping, object> propertySelector, Func<SurfaceMapping, string> outputString)
        {
            var list = new List<VerificationOutput>();
            var dups = SurfaceMappings.Where(isNotNull).Duplicates(propertySelector);
            foreach (var d in dups)
            {
                list.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.ESurfaceMappingDuplicatedDefinition,
                    Type = VerificationOutput.Level.Error,
                    Mark = outputString(d) ?? "",
                    Message = outputString(d) + " is map  more than once",
                    Suggestion = "Go to Parameter dialog, make sure that you only map " + outputString(d) + " to only once"
                });
            }
            return list;
        }

        public List<VerificationOutput> Verify()
        {
            var list = new List<VerificationOutput>();

            // Here the filter, the key and the display text all use DALSARIOSurface. For example,
            // two rows both named "Ground" are reported, but two rows with empty names are not.
            list.AddRange(Verify(
                pm => !string.IsNullOrEmpty(pm.DALSARIOSurface),
                pm => pm.DALSARIOSurface,
                pm => pm.DALSARIOSurface));

            list.AddRange(Verify(
                pm => pm.PartFamily != EntityC3DInfo.Default,
                pm => pm.PartFamily,
                pm => pm.PartFamily.Name));

            list.AddRange(VerifyNullCase(pm => string.IsNullOrEmpty(pm.DALSARIOSurface), pm => pm.DALSARIOSurface));

            list.AddRange(VerifyNullCase(pm => pm.PartFamily == EntityC3DInfo.Default, pm => pm.PartFamily.Name));

            return list;
        }
    }
}
