/*
 * Exports the drawing shown in a VDraw control to DWG or DXF, either through the control's own
 * export or silently into a folder. The control is disposed only when the constructor was told to
 * own it.
 */
using DALSARIO.VectorDrawUtilities.WinForm;
using DALSARIO.VectorDrawUtilities;
using System.IO;
using IDisposable = System.IDisposable;
using System;
using System.Windows.Forms;

namespace DALSARIO.OutputBase.Export
{
    public class VDrawExporter : IExport
    {
        private readonly bool _disposeDrawing;
        public VDraw VDraw { get; private set; }

        /// <summary>
        /// Defaults to DWG 2007, so DefaultExt becomes ".dwg".
        /// </summary>
        public VDrawExporter(VDraw vDraw, bool disposeDrawing) :
            this(vDraw, disposeDrawing, VDHelper.VDOutputFileFormatEnum.DWG2007)
        {
        }

        public VDrawExporter(VDraw vDraw, bool disposeDrawing, VDHelper.VDOutputFileFormatEnum format)
        {
            VDraw = vDraw;
            Format = format;
            // ".dwg" is used for DWG formats and ".dxf" for everything else.
            DefaultExt = format.IsDwg() ? ".dwg" : ".dxf";
            _disposeDrawing = disposeDrawing;
        }

        public string FilterExt { get; set; }
        public string DefaultExt { get; set; }
        public string DefaultDirectory { get; set; }
        public string DefaultFileName { get; set; }
        public VDHelper.VDOutputFileFormatEnum Format { get; set; }

        public void Export()
        {
            VDraw.ExportAutoCAD(DefaultFileName, DefaultFileName);
        }

        /// <summary>
        /// Appends and then enforces DefaultExt, so "P 0" becomes "P 0.dwg" under a DWG format,
        /// which is then written with Format.
        /// </summary>
        public void Export(string dir,string fileName)
        {
            var name = System.IO.Path.Combine(dir, fileName + DefaultExt);
            name = System.IO.Path.ChangeExtension(name, DefaultExt);
            VDraw.SlientExportAutoCAD(name, Format);
        }

        public void Dispose()
        {
            if (_disposeDrawing) VDraw.Dispose();
        }
    }
}
