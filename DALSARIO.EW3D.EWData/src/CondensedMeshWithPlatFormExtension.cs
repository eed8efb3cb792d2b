/*
 * Exposes a mesh's bank cut and bank fill as extension methods. Both call one private helper that
 * reads the value stored in the mesh's CutFillVolume under the matching platform condition, so no
 * volume is computed here.
 */
using DALSARIO.EW3D.EWData;

namespace DALSARIO.EW3D.EWData
{
    public static class CondensedMeshWithPlatFormExtension
    {
        public static double BankCut(this CondensedMeshWithPlatForm meshWithPlatForms)
        {
            return BankCutOrFill(meshWithPlatForms, PlatFormCondition.CutType);
        }

        private static double BankCutOrFill(CondensedMeshWithPlatForm meshWithPlatForms,
            PlatFormCondition platFormCondition)
        {
            return meshWithPlatForms.CutFillVolume[platFormCondition];
        }

        public static double BankFill(this CondensedMeshWithPlatForm meshWithPlatForms)
        {
            return BankCutOrFill(meshWithPlatForms, PlatFormCondition.FillType);
        }
    }
}
