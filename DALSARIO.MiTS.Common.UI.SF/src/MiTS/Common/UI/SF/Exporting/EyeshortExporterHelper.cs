/*
 * Writes an Eyeshot Design to a file whose format is picked from the file extension. Export
 * matches the extension without regard to case, runs the chosen writer synchronously on the
 * design's Dispatcher, and falls back to a raster image for any extension not in its list. IsImage
 * mirrors that same list, so the two must change together. Most formats go through
 * ExportFuncNative, which builds an Eyeshot writer and runs it. DWG/DXF and PDF instead load an
 * Eyeshot assembly, located by version at run time, and build their writers by reflection. Every
 * path passes through ExportFunc, which logs the start and any failure and then rethrows.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DALSARIO.Utilities.Logs;
using DALSARIO.Utilities.Reflection;
using System.Reflection;
using System.Runtime.Remoting;
using System.Windows.Threading;
using devDept.Eyeshot;
using devDept.Eyeshot.Control;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Translators;
using devDept.Geometry;
using System.Text.RegularExpressions;
using devDept.Serialization;
using WorkUnit = devDept.WorkUnit;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public static class EyeshortExporterHelper
    {


        /// <summary>
        /// Maps an extension without its dot to a System.Drawing ImageFormat by looking up the
        /// static property of that name, ignoring case, so "png" yields ImageFormat.Png. "jpg" and
        /// "tif" are renamed first because those properties are called Jpeg and Tiff. An unknown
        /// name such as "xyz" makes GetProperty return null, the GetValue call on it throws, and
        /// the catch returns Gif.
        /// </summary>
        private static ImageFormat GetImageFormat(string name)
        {
            if (name.Equals("jpg", StringComparison.OrdinalIgnoreCase)) name = "Jpeg";
            else if (name.Equals("tif", StringComparison.OrdinalIgnoreCase)) name = "Tiff";
            try
            {
                return (ImageFormat)typeof(ImageFormat).GetProperty(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase).GetValue(null);
            }
            catch
            {
                return ImageFormat.Gif;
            }

        }

        /// <summary>
        /// Runs the export step between a start log entry and a failure warning. Both are tagged
        /// with the extension including its dot, for example ".stl Export". The exception is
        /// rethrown after logging, so callers such as ExporterBase.Export still see it.
        /// </summary>
        private static void ExportFunc(ILogger logger, string file, Action action)
        {
            var extension = Path.GetExtension(file);
            try
            {
                logger?.Log(new LogEntry(LogEntry.EntrySeverity.Information, extension + " Export", $@"Start {extension} Exporting"));
                action();
            }
            catch (Exception e)
            {
                logger?.Warning(extension + " Export", e);
                throw;
            }
        }

        /// <summary>
        /// The writer factory is invoked inside ExportFunc, so a failure while constructing the
        /// writer is logged the same way as a failure while writing. DoWork runs on the calling
        /// thread, and the writer's Log text is recorded once it returns.
        /// </summary>
        private static void ExportFuncNative(ILogger logger, string file, Func<WriteFileAsync> exportObjFunctor)
        {
            ExportFunc(logger, file, () =>
            {
                var writeFileAsync = exportObjFunctor();
                writeFileAsync.DoWork();

                var extension = Path.GetExtension(file);
                logger?.Information(extension + " Export", $@"Log: {writeFileAsync.Log}");
            });

        }

        private static void ExportObj(Design model, ILogger logger, string file)
        {
            ExportFuncNative(logger, file,
                () => new WriteOBJ(new WriteParamsWithMaterials(model, false, false), file));
        }

        private static void ExportIGES(Design model, ILogger logger, string file)
        {
            ExportFuncNative(logger, file,
                () => new WriteIGES(new WriteParamsWithMaterials(model, false, false), file));
        }

        private static void ExportSTEP(Design model, ILogger logger, string file)
        {
            ExportFuncNative(logger, file,
                () => new WriteSTEP(new WriteParamsWithMaterials(model, false, false), file));
        }

        /// <summary>
        /// STL uses plain WriteParams rather than the material-carrying parameters used for OBJ,
        /// IGES, STEP and HTML.
        /// </summary>
        private static void ExportSTL(Design model, ILogger logger, string file)
        {
            ExportFuncNative(logger, file,
                () => new WriteSTL(new WriteParams(model, false, false), file));
        }

        private static void ExportHTML(Design model, ILogger logger, string file)
        {
            ExportFuncNative(logger, file,
                () => new WriteWebGL(new WriteParamsWithMaterials(model, false, false), Material.Bronze, file));
        }

        private static void ExportLAS(Design model, ILogger logger, string file)
        {
            // Takes the design's single FastPointCloud, or writes an empty cloud when there is
            // none. More than one cloud makes SingleOrDefault throw, which ExportFunc logs and
            // rethrows.
            ExportFuncNative(logger, file,
                () => new WriteLAS(model.Entities.OfType<FastPointCloud>().SingleOrDefault() ?? new FastPointCloud(new float[] { }), file));
        }


        private static void ExportXML(Design model, ILogger logger, string file)
        {
            ExportFuncNative(logger, file,
                () => new WriteXML(new WriteParamsWithUnits(model, false, false), file));
        }

        private static void ExportEYE(Design model, ILogger logger, string file)
        {
            // Serializes the design's Document rather than the Design itself, with geometry plus
            // tessellation in binary form.
            ExportFuncNative(logger, file,
                () => new WriteFile(new WriteFileParams(model.Document, contentType.GeometryAndTessellation, serializationType.Binary), file));
        }

        /// <summary>
        /// Serves both the .dwg and .dxf extensions.
        /// </summary>
        private static void ExportDWG(Design model, ILogger logger, string file)
        {
            ExportFunc(logger, file, () =>
            {
                string currAssemblyDir = AssemblyUtil.GetCurrAssemblyDir();
                // The assembly name joins the CPU target from AssemblyUtil with the version text
                // found by EyeshotVersion. When no version is found, that segment is empty and the
                // existence check below throws FileNotFoundException.
                string assemblyName = "devDept.Eyeshot." + AssemblyUtil.GetCPUTarget() + '.' + EyeshotVersion + ".dll";
                var fileName = Path.Combine(currAssemblyDir, assemblyName);
                if (!File.Exists(fileName))
                    throw new FileNotFoundException(fileName + " cannot be found");
                Assembly asm = Assembly.LoadFrom(fileName);

                string @namespace = "devDept.Eyeshot.Translators";
                string className = "WriteAutodeskParams";
                var autoDeskParamsType = asm.GetType(@namespace + "." + className);
                // The overload must match these six parameter types exactly, with the runtime type
                // of the document first. The arguments supply the design's document, no drawing
                // document, and fixed flag and number values.
                ConstructorInfo autoDeskParamsTypeConstructor = autoDeskParamsType.GetConstructor(new Type[] { model.Document.GetType(), typeof(DrawingDocument), typeof(bool), typeof(bool), typeof(Double), typeof(bool) });
                object autoDeskParamsTypeInstance = autoDeskParamsTypeConstructor.Invoke(new object[] { model.Document, null, false, false, 1d, false });

                // Only the first viewport is handed to the writer; for a design without viewports
                // the property is left unset.
                if (model.Viewports.Count > 0)
                {
                    string prop = "Viewport";
                    ClassReflectionUtil.SetPropValue(autoDeskParamsTypeInstance, prop, model.Viewports[0]);
                }

                string className2 = "WriteAutodesk";
                var WriteAutodeskType = asm.GetType(@namespace + "." + className2);
                ConstructorInfo WriteAutodeskTypeConstructor = WriteAutodeskType.GetConstructor(new Type[] { autoDeskParamsTypeInstance.GetType(), typeof(string) });
                // The writer is run as a devDept WorkUnit, and its Log text is read back by
                // reflection because the concrete type is only known at run time.
                WorkUnit workUnit = (WorkUnit)WriteAutodeskTypeConstructor.Invoke(new object[] { autoDeskParamsTypeInstance, file });
                workUnit.DoWork();
                string tagValue = (string)ClassReflectionUtil.GetPropValue(workUnit, "Log");
                logger?.Information("DWG Export", $@"Log: {tagValue}");
            });
        }

        /// <summary>
        /// Recomputed on each access, so each DWG or PDF export lists the directory again.
        /// </summary>
        private static string EyeshotVersion => GetMatchInfos(AssemblyUtil.GetCurrAssemblyDir());


        /// <summary>
        /// Returns the captured version of the first file whose path matches GetVersion's pattern,
        /// in the order Directory.GetFiles lists them, or an empty string when none match.
        /// </summary>
        private static string GetMatchInfos(string directory)
        {
            var infos = Directory.GetFiles(directory);

            foreach (var info in infos)
            {
                var result = GetVersion(info);
                if (!string.IsNullOrEmpty(result))
                    return result;
            }

            return string.Empty;
        }


        /// <summary>
        /// Follows the same loading steps as ExportDWG, but builds Write3DPdfParams from the
        /// document and two false flags, and writes with Write3DPDF.
        /// </summary>
        private static void ExportPDF(Design viewport, ILogger logger, string file)
        {
            ExportFunc(logger, file, () =>
            {
                string currAssemblyDir = AssemblyUtil.GetCurrAssemblyDir();
                string assemblyName = "devDept.Eyeshot." + AssemblyUtil.GetCPUTarget() + '.' + EyeshotVersion + ".dll";
                var fileName = Path.Combine(currAssemblyDir, assemblyName);
                if (!File.Exists(fileName))
                    throw new FileNotFoundException(fileName + " cannot be found");
                Assembly asm = Assembly.LoadFrom(fileName);

                string @namespace = "devDept.Eyeshot.Translators";
                string className = "Write3DPdfParams";
                var Write3DPdfParamsType = asm.GetType(@namespace + "." + className);
                ConstructorInfo Write3DPdfParamsConstructor = Write3DPdfParamsType.GetConstructor(new Type[] { viewport.Document.GetType(), typeof(bool), typeof(bool) });
                object Write3DPdfParamsTypeInstance = Write3DPdfParamsConstructor.Invoke(new object[] { viewport.Document, false, false });

                string className2 = "Write3DPDF";
                var Write3DPDFType = asm.GetType(@namespace + "." + className2);
                ConstructorInfo Write3DPDFTypeConstructor = Write3DPDFType.GetConstructor(new Type[] { Write3DPdfParamsTypeInstance.GetType(), typeof(string) });
                WorkUnit workUnit = (WorkUnit)Write3DPDFTypeConstructor.Invoke(new object[] { Write3DPdfParamsTypeInstance, file });
                workUnit.DoWork();
                string tagValue = (string)ClassReflectionUtil.GetPropValue(workUnit, "Log");
                logger?.Information("PDF Export", $@"Log: {tagValue}");
            });
        }

        /// <summary>
        /// Answers whether Export would take its raster fallback for this file: false for each
        /// extension Export handles by name, true for everything else. The file must have an
        /// extension, since Remove(0, 1) strips the leading dot and fails on the empty string that
        /// Path.GetExtension returns otherwise.
        /// </summary>
        public static bool IsImage(string file)
        {
            var extension = Path.GetExtension(file);
            extension = extension.Remove(0, 1);

            if (extension.Equals("dwg", StringComparison.CurrentCultureIgnoreCase) ||
                extension.Equals("dxf", StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            if (extension.Equals("pdf", StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            if (extension.Equals("obj", StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            if (extension.Equals("iges", StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            if (extension.Equals("step", StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            if (extension.Equals("stl", StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            if (extension.Equals("HTML", StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            if (extension.Equals("XML", StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            if (extension.Equals("eye", StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            if (extension.Equals("las", StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Comparisons ignore case, so a file named model.STL matches "stl". Each branch uses
        /// Dispatcher.Invoke, which blocks until the writer has finished on the design's thread.
        /// The extension must be present here as well, for the same reason given in IsImage.
        /// </summary>
        public static void Export(Design viewport, ILogger logger, string file)
        {
            var extension = Path.GetExtension(file);
            extension = extension.Remove(0, 1);

            if (extension.Equals("dwg", StringComparison.CurrentCultureIgnoreCase) ||
                extension.Equals("dxf", StringComparison.CurrentCultureIgnoreCase))
            {
                viewport.Dispatcher.Invoke(() => ExportDWG(viewport, logger, file));
            }
            else if (extension.Equals("pdf", StringComparison.CurrentCultureIgnoreCase))
            {
                viewport.Dispatcher.Invoke(() => ExportPDF(viewport, logger, file));
            }
            else if (extension.Equals("obj", StringComparison.CurrentCultureIgnoreCase))
            {
                viewport.Dispatcher.Invoke(() => ExportObj(viewport, logger, file));
            }
            else if (extension.Equals("iges", StringComparison.CurrentCultureIgnoreCase))
            {
                viewport.Dispatcher.Invoke(() => ExportIGES(viewport, logger, file));
            }
            else if (extension.Equals("step", StringComparison.CurrentCultureIgnoreCase))
            {
                viewport.Dispatcher.Invoke(() => ExportSTEP(viewport, logger, file));
            }
            else if (extension.Equals("stl", StringComparison.CurrentCultureIgnoreCase))
            {
                viewport.Dispatcher.Invoke(() => ExportSTL(viewport, logger, file));
            }
            else if (extension.Equals("HTML", StringComparison.CurrentCultureIgnoreCase))
            {
                viewport.Dispatcher.Invoke(() => ExportHTML(viewport, logger, file));
            }
            else if (extension.Equals("XML", StringComparison.CurrentCultureIgnoreCase))
            {
                viewport.Dispatcher.Invoke(() => ExportXML(viewport, logger, file));
            }
            else if (extension.Equals("eye", StringComparison.CurrentCultureIgnoreCase))
            {
                viewport.Dispatcher.Invoke(() => ExportEYE(viewport, logger, file));
            }
            else if (extension.Equals("las", StringComparison.CurrentCultureIgnoreCase))
            {
                viewport.Dispatcher.Invoke(() => ExportLAS(viewport, logger, file));
            }
            else
            {
                // Any other extension is written as a raster image at scale 1, in the format
                // chosen by GetImageFormat. An unrecognised extension therefore produces a GIF
                // under the given file name.
                viewport.Dispatcher.Invoke(() => viewport.WriteToFileRaster(1, file, GetImageFormat(extension), true, true));
            }
        }

        /// <summary>
        /// The dots in the pattern are unescaped and match any character, and the greedy capture
        /// extends to the last place the pattern can still end. For a path ending in
        /// devDept.Eyeshot.Control.Wpf.X.dll, the result is X. Returns an empty string when the
        /// path does not match.
        /// </summary>
        internal static string GetVersion(string s)
        {
            Regex reg = new Regex("devDept.Eyeshot.Control.Wpf.(?<Identifier>[\\s\\S]*).dll");
            MatchCollection mc = reg.Matches(s);


            if (mc.Count != 0)
            {
                return mc[0].Groups["Identifier"].Value;
            }

            return string.Empty;
        }
    }
}
