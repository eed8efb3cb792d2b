/*
 * Converts the parameter-level DrawingFormatVersion into the VDOutputFileFormatEnum used by the
 * VectorDraw export helpers. DWG is covered for 12 and for 2000 through 2013. DXF is covered for
 * the same years except 2007.
 */
using DALSARIO.Parameters;
using static DALSARIO.VectorDrawUtilities.VDHelper;
using System;

namespace DALSARIO.OutputBase.Export
{
    public static class DrawingFormatVersionExtension
    {
        /// <summary>
        /// Called as version.ToVdOutputFileFormat(). The result has the type that the format
        /// constructors of VDDrawExporter and VDrawExporter take.
        /// </summary>
        public static VDOutputFileFormatEnum ToVdOutputFileFormat(
            this DrawingFormatVersion value)
        {
            // Each version maps to the output format of the same kind and year.
            switch (value)
            {
                case DrawingFormatVersion.Dwg2013:
                    return VDOutputFileFormatEnum.DWG2013;
                case DrawingFormatVersion.Dwg2010:
                    return VDOutputFileFormatEnum.DWG2010;
                case DrawingFormatVersion.Dwg2007:
                    return VDOutputFileFormatEnum.DWG2007;
                case DrawingFormatVersion.Dwg2004:
                    return VDOutputFileFormatEnum.DWG2004;
                case DrawingFormatVersion.Dwg2000:
                    return VDOutputFileFormatEnum.DWG2000;
                case DrawingFormatVersion.Dwg12:
                    return VDOutputFileFormatEnum.DWG12;
                case DrawingFormatVersion.Dxf2013:
                    return VDOutputFileFormatEnum.DXF2013;
                case DrawingFormatVersion.Dxf2010:
                    return VDOutputFileFormatEnum.DXF2010;
                case DrawingFormatVersion.Dxf2004:
                    return VDOutputFileFormatEnum.DXF2004;
                case DrawingFormatVersion.Dxf2000:
                    return VDOutputFileFormatEnum.DXF2000;
                case DrawingFormatVersion.Dxf12:
                    return VDOutputFileFormatEnum.DXF12;
                // Any value without a case, such as an undefined integer cast to the enum, throws
                // ArgumentOutOfRangeException naming the value parameter.
                default: throw new System.ArgumentOutOfRangeException(nameof(value));
            }
        }
    }
}
