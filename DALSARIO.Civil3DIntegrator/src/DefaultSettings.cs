/*
 * Builds per-user template paths and fixed file extensions. The template directory is the roaming
 * ApplicationData folder, with the executing assembly's company name and then its product name
 * appended when those attributes exist. The default template path joins that directory with a
 * fixed base name and the template extension.
 */
using System;
using System.IO;
using System.Reflection;

namespace DALSARIO.Civil3DIntegrator
{
    public static class DefaultSettings
    {
        public static string DefaultTemplateDir
        {
            get
            {
                // With a single argument, Path.Combine returns the folder path unchanged.
                string tempDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));

                var assem = Assembly.GetExecutingAssembly();
                var assemblyCompanyAttrs = assem.GetCustomAttributes(typeof(AssemblyCompanyAttribute), true);
                // Each segment is added only when its attribute is present, so an assembly without
                // a company attribute yields ApplicationData\Product.
                if (assemblyCompanyAttrs.Length > 0)
                    tempDir = Path.Combine(tempDir, ((AssemblyCompanyAttribute)assemblyCompanyAttrs[0]).Company);

                var assemblyProductAttrs = assem.GetCustomAttributes(typeof(AssemblyProductAttribute), true);
                if (assemblyProductAttrs.Length > 0)
                    tempDir = Path.Combine(tempDir, ((AssemblyProductAttribute)assemblyProductAttrs[0]).Product);

                return tempDir;
            }
        }

        public static string TemplateExtension
        {
            get { return ".template"; }
        }
        public static string DefaultTemplateName
        {
            get { return Path.Combine(DefaultTemplateDir, "mc" + TemplateExtension ); }
        }

        public static string MiTSExtension
        {
            get { return ".mits2"; }
        }
    }
}
