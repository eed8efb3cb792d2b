/*
 * Saves an Eyeshot viewport as a raster image, either through a save dialog or silently into a
 * given folder. The dialog filter is built by reflection from the public properties of ImageFormat
 * minus an exclusion list. The chosen extension is turned back into an ImageFormat by a
 * case-insensitive property lookup. Dispose releases the viewport only when the constructor was
 * told to own it.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using devDept.Eyeshot;
using IDisposable = System.IDisposable;

namespace DALSARIO.OutputBase.Export
{
    public class EyeshotExporter : IExport
    {
        private readonly bool _disposeViewport;

        public ViewportLayout ViewPort { get; private set; }

        public string FilterExt { get; set; }
        public string DefaultExt { get; set; }
        public string DefaultDirectory { get; set; }
        public string DefaultFileName { get; set; }

        public EyeshotExporter(ViewportLayout viewport, bool disposeViewport)
        {
            ViewPort = viewport;
            FilterExt = GetAllExtension();
            DefaultExt = ".Jpeg";
            _disposeViewport = disposeViewport;
        }

        /// <summary>
        /// Guid is excluded because it is the instance property, not a format. The order of this
        /// array is the order of the filter entries, which Export relies on to turn a FilterIndex
        /// back into a name.
        /// </summary>
        private static string[] ExtensionTypes() => typeof(ImageFormat).GetProperties()
            .Select(prop => prop.Name)
            .Except(new List<string> { "Guid", "MemoryBmp", "Wmf", "Icon", "Emf", "Exif" }).ToArray();

        /// <summary>
        /// Builds one "Name|*.Name" pair per format, joined with "|" and with no trailing
        /// separator. For Bmp and Png it yields "Bmp|*.Bmp|Png|*.Png".
        /// </summary>
        private static string GetAllExtension()
        {
            string ext = "";
            var types = ExtensionTypes();

            for (int i = 0; i < types.Length; i++)
            {
                string newExt = types[i] + "|*." + types[i];
                if (i != types.Length - 1)
                    newExt += "|";
                ext += newExt;
            }

            return ext;
        }

        public void Export()
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog {InitialDirectory = DefaultDirectory,FileName=DefaultFileName};
            saveFileDialog1.Filter = FilterExt;
            // FilterIndex is 1-based, so 3 preselects the third entry of ExtensionTypes.
            saveFileDialog1.FilterIndex = 3;
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string fileExt = System.IO.Path.GetExtension(saveFileDialog1.FileName);
                 // The leading dot is dropped so the rest can be matched to an ImageFormat
                 // property name, ignoring case; otherwise the format of the selected filter is used.
                 fileExt = fileExt.Remove(0, 1);
                 if (!ExtensionTypes().Contains(fileExt, StringComparer.OrdinalIgnoreCase))
                     fileExt = ExtensionTypes()[saveFileDialog1.FilterIndex - 1];
                ViewPort.WriteToFileRaster(1, saveFileDialog1.FileName, GetImageFormat(fileExt), true, true);
            }
        } 

        /// <summary>
        /// Looks up the static property case-insensitively, so "jpeg" and "Jpeg" both give
        /// ImageFormat.Jpeg. A name with no such property makes GetProperty return null, and
        /// GetValue then throws.
        /// </summary>
        private static ImageFormat GetImageFormat(string name) =>
            (ImageFormat)typeof(ImageFormat).GetProperty(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.IgnoreCase).GetValue(null, null);

        public void Export(string dir,string fileName)
        {
            // DefaultExt is added before ChangeExtension, so a dot inside fileName stays in the
            // name: "Proj 1.2 0" is written as "Proj 1.2 0.Jpeg".
            var name=System.IO.Path.Combine(dir, fileName + DefaultExt);
            name = System.IO.Path.ChangeExtension(name, DefaultExt);
            string fileExt = System.IO.Path.GetExtension(name);
            // Stripping the dot from ".Jpeg" leaves "Jpeg", so the silent path always writes in
            // the format named by DefaultExt.
            fileExt = fileExt.Remove(0, 1);
            ViewPort.WriteToFileRaster(1, name, GetImageFormat(fileExt), true, true);
        }

        public void Dispose()
        {
            if(_disposeViewport) ViewPort.Dispose();
        }
    }
}
