using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;

namespace DALSARIO.Parameters
{
    /// <summary>
    /// ProgramSettingsBase
    /// </summary>
    public abstract class ProgramSettingsBase
    {
        /// <summary>
        /// Extension applied to every default settings file name.
        /// </summary>
        private const string FileExtension = "xml";
        /// <summary>
        /// Name of the child element under the "ProgramSetting" root that holds this class's data.
        /// </summary>
        private readonly string identifier;

        /// <summary>
        /// Abstract: LoadDefaults
        /// </summary>
        public abstract void LoadDefaults();

        /// <summary>
        /// Abstract: DoSerialize
        /// </summary>
        /// <returns></returns>
        protected abstract XElement DoSerialize();

        /// <summary>
        /// Abstract: DoDeserialize
        /// </summary>
        /// <param name="settings"></param>
        protected abstract void DoDeserialize(XElement settings);

        /// <summary>
        /// Base constructor to override - path
        /// </summary>
        /// <param name="path"></param>
        /// <param name="identifier"></param>
        protected ProgramSettingsBase(string path, string identifier)
        {
            // An explicit path skips the default location from the entry assembly.
            this.FilePath = path;
            this.identifier = identifier;
        }
        /// <summary>
        /// Base constructor to override
        /// </summary>
        /// <param name="identifier"></param>
        protected ProgramSettingsBase(string identifier)
        {
            this.FilePath = GetDefaultProgramSettingsFilePath();
            this.identifier = identifier;
        }

        /// <summary>
        /// FilePath
        /// </summary>
        [Browsable(false)]
        public string FilePath { get; private set; }

        /// <summary>
        /// Gets Default FilePath
        /// </summary>
        /// <returns></returns>
        private string GetDefaultProgramSettingsFilePath()
        {
            // Tries to use the entry assembly to derive the program settings file
            // Either by the its SimpleName or the AssemblyCompanyAttribute and the AssemblyProductAttribute
            Assembly assembly = Assembly.GetEntryAssembly();
            // Every default path sits under the roaming application data folder of the current
            // user.
            string root = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (assembly == null)
            {
                // In case the entry assembly is null, we use the executed program assembly as a fallback.
                var process = Process.GetCurrentProcess();
                try
                {
                    // Loading the main module gives the same company and product attributes when
                    // there is no entry assembly.
                    assembly = Assembly.LoadFrom(process.MainModule.FileName);
                }
                catch (Exception) // System.Security.Exception, IOException
                {
                    // If that load fails, the file is named after the process, e.g. "MyApp.xml"
                    // directly under the root.
                    return Path.Combine(root, Path.ChangeExtension(process.ProcessName, FileExtension));
                }
            }
            var attrCompany = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false).Cast<AssemblyCompanyAttribute>().FirstOrDefault();
            var attrProduct = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false).Cast<AssemblyProductAttribute>().FirstOrDefault();
            var programSettingsFilename = Path.ChangeExtension("ProgramSettings", FileExtension);
            // Exactly one attribute present: use it as the single folder name.
            if (attrCompany == null ^ attrProduct == null)
            {
                return Path.Combine(root, attrCompany != null ? attrCompany.Company : attrProduct.Product, programSettingsFilename);
            }
            // Neither present: the file sits directly under the root.
            if (attrCompany == null)
            {
                return Path.Combine(root, programSettingsFilename);
            }
            // Both present: "root\Company\Product\ProgramSettings.xml".
            return Path.Combine(root, attrCompany.Company, attrProduct.Product, programSettingsFilename);
        }

        /// <summary>
        /// Serialize
        /// </summary>
        public void Serialize()
        {
            // Each save replaces only this identifier's node, so nodes of other identifiers in the
            // same file are kept.
            XDocument settings = null;
            if (File.Exists(FilePath))
            {
                try { settings = XDocument.Load(FilePath); }
                catch (System.Xml.XmlException) { }
            }
            if (settings == null || settings.Root == null || settings.Root.Name != "ProgramSetting")
            {
                settings = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XElement("ProgramSetting"));
            }
            var node = new XElement(identifier, DoSerialize());
            var existing = settings.Root.Element(identifier);
            if (existing != null)
                existing.ReplaceWith(node);
            else
                settings.Root.Add(node);
            var directory = Path.GetDirectoryName(FilePath);
            // Creates missing folders so the first save on a new machine does not fail.
            if (!string.IsNullOrWhiteSpace(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            settings.Save(FilePath);
        }

        /// <summary>
        /// Deserialize
        /// </summary>
        public void Deserialize()
        {
            // With no file, defaults are written out first so the load below always finds one.
            if (!File.Exists(FilePath))
            {
                LoadDefaults();
                Serialize();
            }

            // A malformed file throws here; defaults are not applied in that case.
            var settings = XDocument.Load(FilePath);
            // A missing node leaves current values as they are; LoadDefaults is not called.
            var programSettingNode = settings.Root != null ? settings.Root.Element(identifier) : null;

            // Check that the settings file contains a node with the program settings data
            if (programSettingNode != null)
                // Deserialize
                DoDeserialize(programSettingNode);
        }
    }
}
