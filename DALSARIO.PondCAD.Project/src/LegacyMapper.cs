/*
 * Maps two old fully qualified discharge-relation type names to the full names of the current
 * types.
 */
using DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Project
{
    public static class LegacyMapper
    {
        /// <summary>
        /// Keys are the old names. Values come from typeof(...).FullName, so they follow any rename
        /// or move of the target classes. Lookups use the default case-sensitive ordinal string
        /// comparison.
        /// </summary>
        public static readonly Dictionary<string, string> TypeMappingDictionary;

        static LegacyMapper()
        {
            TypeMappingDictionary = new Dictionary<string, string>()
            {
                {  "DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeRelation_Weir",   typeof(DischargeRelation_BCWeir).FullName },
                {  "DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeRelation_Orifice",    typeof(DischargeRelation_Orifice).FullName },
            };
        }
    }
}
