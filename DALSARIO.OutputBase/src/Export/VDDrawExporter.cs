/*
 * Writes a VectorDraw document as DWG or DXF through the VDHelper export routines. It uses a
 * file-location based export for Export() and a silent, format-specific export for the folder
 * overload. The document is never disposed.
 */
using VectorDraw.Professional.vdObjects;
using static DALSARIO.VectorDrawUtilities.VDHelper;
using DALSARIO.VectorDrawUtilities;
using System.IO;
using System.Windows.Forms;

namespace DALSARIO.OutputBase.Export
{
    public class VDDrawExporter : IExport
    {
        public string FilterExt { get; set; }
        public string DefaultExt { get; set; }
        public string DefaultDirectory { get; set; }
        public string DefaultFileName { get; set; }
        public vdDocument VdDoc { get; private set; }

        public VDOutputFileFormatEnum Format { get; set; }

        public VDDrawExporter(vdDocument vdDocument)
            : this(vdDocument, VDOutputFileFormatEnum.DWG2007)
        {
        }

        /// <summary>
        /// DefaultExt follows the format family: ".dwg" when IsDwg is true, otherwise ".dxf". The
        /// one-argument constructor uses DWG 2007, which gives ".dwg".
        /// </summary>
        public VDDrawExporter(vdDocument vdDocument, VDOutputFileFormatEnum format)
        {
            VdDoc = vdDocument;
            DefaultExt = format.IsDwg() ? ".dwg" : ".dxf";
            Format = format;
        }
        /// <summary>
        /// Passes DefaultDirectory and DefaultFileName plus the extension to ExportAutoCAD. Format
        /// is not passed on this path.
        /// </summary>
        public void Export()
        {
            VDHelper.ExportAutoCAD(VdDoc, DefaultDirectory, DefaultFileName + DefaultExt);
        }
        /// <summary>
        /// Writes with Format into dir. For example, "P 0" in DWG 2007 becomes "P 0.dwg".
        /// </summary>
        public void Export(string dir,string fileName)
        {
            var name=System.IO.Path.Combine(dir, fileName + DefaultExt);
            name = System.IO.Path.ChangeExtension(name, DefaultExt);
            VDHelper.SilentExportToDWG(VdDoc, name, Format);
        }

        public void Dispose()
        {
        }
    }
}
