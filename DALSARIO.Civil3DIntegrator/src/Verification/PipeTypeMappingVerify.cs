/*
 * Checks a collection of pipe mappings for one-to-one use and reports problems as error-level
 * VerificationOutput entries tagged with the module type given at construction. The public Verify
 * runs two duplicate checks, one keyed on the DALSARIO part family and one on the Civil 3D part
 * family. It then runs two missing-value checks and returns all findings in that order. Each check
 * takes delegates for its filter, key and display text, so the same private helpers serve both
 * sides of the mapping. A mapping that fails a duplicate check's filter is left out of that check
 * and is picked up by the matching missing-value check instead.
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
    /// <summary>
    /// This class will verify that the "unique" requirement for the mapping is met,
    /// for example : a Civil 3D part family is not mapped to two DALSARIO pipe types at the same time etc
    /// </summary>
    public class PipeTypeMappingVerify<T> where T : PipeMapping
    {
        public ObservableCollection<T> PipeMappings { get; }

        public CivilEntityType ModuleType { get; }

        public PipeTypeMappingVerify(ObservableCollection<T> pipeMappings, CivilEntityType moduleType)
        {
            PipeMappings = pipeMappings;
            ModuleType = moduleType;
        }

        /// <summary>
        /// Adds one error for each mapping the predicate accepts, and an empty collection or no
        /// match gives an empty list. The display text is computed again for each field; a null
        /// text gives an empty Mark and a message that starts with the bare " is not defined".
        /// </summary>
        private List<VerificationOutput> VerifyNullCase(Func<T, bool> isNull, Func<T,string> outputString)
        {
            var list = new List<VerificationOutput>();
            var invalid = PipeMappings.Where(isNull);
            foreach (var unDefinedMapping in invalid)
            {
                list.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EPipeTypeMapping,
                    Type = VerificationOutput.Level.Error,
                    Mark = outputString(unDefinedMapping) ?? "",
                    Message = outputString(unDefinedMapping) + " is not defined",
                    Suggestion = "Go to Parameter dialog, make sure that you define for " + outputString(unDefinedMapping)
                });
            }
            return list;
        }

        /// <summary>
        /// Only mappings that pass the filter reach the Duplicates extension with the chosen key,
        /// so unset entries are never counted as duplicates of each other.
        /// </summary>
        private List<VerificationOutput> Verify(Func<T, bool> isNotNull, Func<T, object> propertySelector,Func<T,string> outputString)
        {
            var list = new List<VerificationOutput>();
            var dups = PipeMappings.Where(isNotNull).Duplicates(propertySelector);
            foreach (var d in dups)
            {
                list.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EPipeTypeMapping,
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

            // The filter tests PipeType_DALSARIO, but uniqueness is judged on DALSARIOPartFamily.
            list.AddRange(Verify(
                pm => !string.IsNullOrEmpty(pm.PipeType_DALSARIO),
                pm => pm.DALSARIOPartFamily,
                pm => pm.DALSARIOPartFamilyToString));

            // EntityC3DInfo.Default marks an unselected Civil 3D family, and filtering it out
            // keeps all unselected rows from being reported together as one repeated family.
            list.AddRange(Verify(
                pm => pm.C3DPartFamily!=EntityC3DInfo.Default,
                pm => pm.C3DPartFamily,
                pm => pm.C3DPartFamily.Name));

            list.AddRange(VerifyNullCase(pm => string.IsNullOrEmpty(pm.PipeType_DALSARIO), pm => pm.DALSARIOPartFamilyToString));

            list.AddRange(VerifyNullCase(pm => pm.C3DPartFamily == EntityC3DInfo.Default, pm => pm.C3DPartFamily.Name));

            return list;
        }
    }
}
