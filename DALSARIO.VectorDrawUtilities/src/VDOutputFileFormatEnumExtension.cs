/*
 * Turns members of VDHelper.VDOutputFileFormatEnum into information derived from their enum names.
 * IsDwg reads the name's prefix. GetVersionString maps each listed member to the name of a single
 * representative member. DXF and DWG members of the same year resolve to the DXF name, so both
 * families give one string per year. A member the switch does not list throws.
 */
namespace DALSARIO.VectorDrawUtilities
{
    public static class VDOutputFileFormatEnumExtension
    {
        /// <summary>
        /// Works on the member's name, not its numeric value: DWG2010 becomes "DWG2010", which
        /// starts with "DWG", so true; DXF2010 gives false, and plain DWG and DWG12 give true. An
        /// int cast to the enum with no matching name turns into digits and gives false.
        /// </summary>
        public static bool IsDwg(this VDHelper.VDOutputFileFormatEnum member)
        {
            return member.ToString().StartsWith("DWG");
        }

        /// <summary>
        /// The result is always the ToString of a listed member, never a formatted version number,
        /// so it changes if a member is renamed.
        /// </summary>
        public static string GetVersionString(this VDHelper.VDOutputFileFormatEnum member)
        {
            switch (member)
            {
                case VDHelper.VDOutputFileFormatEnum.VDML:
                    return VDHelper.VDOutputFileFormatEnum.VDML.ToString();
                case VDHelper.VDOutputFileFormatEnum.VDCL:
                    return VDHelper.VDOutputFileFormatEnum.VDCL.ToString();
                case VDHelper.VDOutputFileFormatEnum.VDF:
                    return VDHelper.VDOutputFileFormatEnum.VDF.ToString();
                case VDHelper.VDOutputFileFormatEnum.VDI:
                    return VDHelper.VDOutputFileFormatEnum.VDI.ToString();
                // Each year pair falls through to the DXF case, so DWG2018 and DXF2018 both return
                // "DXF2018"; the same holds for 2013 down to 2000.
                case VDHelper.VDOutputFileFormatEnum.DXF2018:
                case VDHelper.VDOutputFileFormatEnum.DWG2018:
                    return VDHelper.VDOutputFileFormatEnum.DXF2018.ToString();
                case VDHelper.VDOutputFileFormatEnum.DXF2013:
                case VDHelper.VDOutputFileFormatEnum.DWG2013:
                    return VDHelper.VDOutputFileFormatEnum.DXF2013.ToString();
                case VDHelper.VDOutputFileFormatEnum.DXF2010:
                case VDHelper.VDOutputFileFormatEnum.DWG2010:
                    return VDHelper.VDOutputFileFormatEnum.DXF2010.ToString();
                case VDHelper.VDOutputFileFormatEnum.DXF2007:
                case VDHelper.VDOutputFileFormatEnum.DWG2007:
                    return VDHelper.VDOutputFileFormatEnum.DXF2007.ToString();
                case VDHelper.VDOutputFileFormatEnum.DXF2004:
                case VDHelper.VDOutputFileFormatEnum.DWG2004:
                    return VDHelper.VDOutputFileFormatEnum.DXF2004.ToString();
                case VDHelper.VDOutputFileFormatEnum.DXF2000:
                case VDHelper.VDOutputFileFormatEnum.DWG2000:
                    return VDHelper.VDOutputFileFormatEnum.DXF2000.ToString();
                // Plain DWG has no DXF partner here and returns its own name, and DXF14 likewise
                // has no DWG partner.
                case VDHelper.VDOutputFileFormatEnum.DWG:
                    return VDHelper.VDOutputFileFormatEnum.DWG.ToString();
                case VDHelper.VDOutputFileFormatEnum.DXF14:
                    return VDHelper.VDOutputFileFormatEnum.DXF14.ToString();
                // DWG12 joins DXF12 in the same way as the year pairs, returning "DXF12".
                case VDHelper.VDOutputFileFormatEnum.DXF12:
                case VDHelper.VDOutputFileFormatEnum.DWG12:
                    return VDHelper.VDOutputFileFormatEnum.DXF12.ToString();
                // The remaining formats have no partner and each returns its own name unchanged.
                case VDHelper.VDOutputFileFormatEnum.SketchUp:
                    return VDHelper.VDOutputFileFormatEnum.SketchUp.ToString();
                case VDHelper.VDOutputFileFormatEnum.Dgn8:
                    return VDHelper.VDOutputFileFormatEnum.Dgn8.ToString();
                case VDHelper.VDOutputFileFormatEnum.WMF:
                    return VDHelper.VDOutputFileFormatEnum.WMF.ToString();
                case VDHelper.VDOutputFileFormatEnum.EMF:
                    return VDHelper.VDOutputFileFormatEnum.EMF.ToString();
                case VDHelper.VDOutputFileFormatEnum.BMP:
                    return VDHelper.VDOutputFileFormatEnum.BMP.ToString();
                case VDHelper.VDOutputFileFormatEnum.GIF:
                    return VDHelper.VDOutputFileFormatEnum.GIF.ToString();
                case VDHelper.VDOutputFileFormatEnum.JPG:
                    return VDHelper.VDOutputFileFormatEnum.JPG.ToString();
                case VDHelper.VDOutputFileFormatEnum.TIF:
                    return VDHelper.VDOutputFileFormatEnum.TIF.ToString();
                case VDHelper.VDOutputFileFormatEnum.PNG:
                    return VDHelper.VDOutputFileFormatEnum.PNG.ToString();
                case VDHelper.VDOutputFileFormatEnum.ICO:
                    return VDHelper.VDOutputFileFormatEnum.ICO.ToString();
                case VDHelper.VDOutputFileFormatEnum.DWF:
                    return VDHelper.VDOutputFileFormatEnum.DWF.ToString();
                // Reached by any value without a case above, including an int cast to the enum; it
                // throws ArgumentOutOfRangeException naming "member", and a member added to the
                // enum lands here until it gets a case.
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(member));
            }
        }
    }
}
