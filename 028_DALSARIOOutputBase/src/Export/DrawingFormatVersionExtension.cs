using DALSARIO.Parameters;
using static DALSARIO.VectorDrawUtilities.VDHelper;
using System;

namespace DALSARIO.OutputBase.Export
{
    public static class DrawingFormatVersionExtension
    {
        public static VDOutputFileFormatEnum ToVdOutputFileFormat(
            this DrawingFormatVersion value)
        {
            // DXF2007 and DXF2010 both map to the same eDxf format, so the two choices produce the
            // same output.
            switch (value)
            {
                case DrawingFormatVersion.AutoCAD2000:
                    return VDOutputFileFormatEnum.eAutodesk2000;
                case DrawingFormatVersion.AutoCAD2007:
                    return VDOutputFileFormatEnum.eAutodesk2007;
                case DrawingFormatVersion.AutoCAD2010:
                    return VDOutputFileFormatEnum.eAutodesk2010;
                case DrawingFormatVersion.AutoCAD2013:
                    return VDOutputFileFormatEnum.eAutodesk2013;
                case DrawingFormatVersion.AutoCAD2018:
                    return VDOutputFileFormatEnum.eAutodesk2018;
                case DrawingFormatVersion.AutoCAD2022:
                    return VDOutputFileFormatEnum.eAutodesk2022;
                case DrawingFormatVersion.DXF2000:
                    return VDOutputFileFormatEnum.edin2000;
                case DrawingFormatVersion.DXF2004:
                    return VDOutputFileFormatEnum.edin2004;
                case DrawingFormatVersion.DXF2007:
                    return VDOutputFileFormatEnum.eDxf;
                case DrawingFormatVersion.DXF2010:
                    return VDOutputFileFormatEnum.eDxf;
                case DrawingFormatVersion.DXFBinary2004:
                    return VDOutputFileFormatEnum.eDxf2004Binary;
                // Any enum value without a case here, including one added later, throws rather
                // than falling back to a default format.
                default: throw new System.ArgumentOutOfRangeException(nameof(value));
            }
        }
    }
}
