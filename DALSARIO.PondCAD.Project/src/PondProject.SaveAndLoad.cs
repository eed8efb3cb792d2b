/*
 * Saves and loads a pond design project as one XML file plus a set of binary result files stored
 * beside it. Save writes the project header and one XML section per design module, each built by
 * its get helper, then asks each module object to serialize its output into its own side file.
 * Load reads the header, works out a numeric file version, parses only the sections that version
 * is known to contain, and then deserializes each side file that exists. The module objects such
 * as idfPrj, osdPrj and detPrj are shared state: PopulateMembers creates them, Load fills them and
 * Save reads them. Each module's Serialize and Deserialize must stay matched, because Load reads
 * exactly what Save wrote.
 */
using System;
using System.Collections.Generic;
using DALSARIO.PondCAD.Engine;
using System.Xml.Linq;
using System.IO;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.PondCAD.Project
{
    public partial class PondProject : IProject
    {
        /// <summary>
        /// Writes the XML project file at path first, then one binary result file per module. If
        /// the XML save throws, the exception reaches the caller and no result file is written.
        /// Failures while writing a result file are caught and discarded inside that file's own try
        /// block, so the remaining result files are still attempted and Save still returns
        /// normally.
        /// </summary>
        public void Save(string path)
        {

            // Stamps the project with the current format version before writing, so the
            // FileVersion element always matches the current layout and Load will read every
            // section back.
            this.Version = PondProject.CurrentFileVersion;
            XDocument doc = new XDocument();

            // The section names written here are the keys Load looks up, so renaming one breaks
            // reading older files unless Load accepts both names. Each section's content comes
            // from the matching get helper.
            doc.Add(new XElement("Project",
             new XElement("Name", this.Name),
             new XElement("FileVersion", this.Version),
             new XElement("CurrentSelectedItem", this.CurrentSelectedItem),
             new XElement("IDFItems", this.getIDFItems()),
             new XElement("IDFItems_MSMA2", this.getIDFItems_MSMA2()),
             new XElement("OSDItems", this.getOSDItems()),
             new XElement("OSDItems_MSMA2", this.getOSDItems_MSMA2()),
             new XElement("OSDItems_MSMA2_SimplifiedMethod", this.getOSDItems_MSMA2_SimplifiedMethod()),
             new XElement("DetPondItems", this.getDetPondtems()),
             new XElement("DetPondItems_MSMA2_Rational", this.getDetPondtems_MSMA2_Rational()),
             new XElement("DetPondItems_MSMA2_TimeArea", this.getDetPondtems_MSMA2_TimeArea()),
             new XElement("RWHItems", this.getRWHItems()),
             new XElement("RWHItems_MSMA2_WaterBalance", this.getRWHItems_MSMA2_WaterBalance()),
             new XElement("RWHItems_MSMA2", this.getRWHItems_MSMA2()),
             new XElement("SedBasinItems", this.getSedBasinItems()),
             new XElement("SedBasinItems_MSMA2", this.getSedBasinItems_MSMA2()))
               );
           
            // save into project file
            SaveOptions option = new SaveOptions();

            // A default SaveOptions value is SaveOptions.None, so the XML is written indented. Any
            // existing file at path is replaced.
            doc.Save(path, option);

            // save output message windows
            try
            {
                // Result file names are built from the project path. For "site.pcad", GetExtension
                // gives ".pcad", the suffix makes ".pcad.pondresult", and ChangeExtension yields
                // "site.pcad.pondresult". For a path with no extension the result is
                // "site.pondresult". Load must build the same names.
                string extensionStr = System.IO.Path.GetExtension(path);
                extensionStr += ".pondresult";

                // File.Create overwrites an existing result file, so the results on disk always
                // come from the latest save.
                using (FileStream stream = System.IO.File.Create(System.IO.Path.ChangeExtension(path, extensionStr)))
                {
                    BinaryWriter writer = new BinaryWriter(stream);
                    // Writes the first detention pond module's output. Load reads this back with
                    // detPrj.Deserialize, so both methods must agree on field order and types.
                    this.detPrj.Serialize(writer);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {

            }

            // save output OSD message windows
            try
            {
                // Same naming scheme as the pond results, with the ".osdresult" suffix. Load reads
                // this file back into osdPrj.
                string extensionStr = System.IO.Path.GetExtension(path);
                extensionStr += ".osdresult";

                using (FileStream stream = System.IO.File.Create(System.IO.Path.ChangeExtension(path, extensionStr)))
                {
                    BinaryWriter writer = new BinaryWriter(stream);
                    this.osdPrj.Serialize(writer);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {


            }

            // save sed basin output message windows
            try
            {
                // Sediment basin results. Load reads this file back only when the project version
                // is at least 2.6.
                string extensionStr = System.IO.Path.GetExtension(path);
                extensionStr += ".sedresult";

                using (FileStream stream = System.IO.File.Create(System.IO.Path.ChangeExtension(path, extensionStr)))
                {
                    BinaryWriter writer = new BinaryWriter(stream);
                    this.sedPrj.Serialize(writer);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {


            }

            //save rwh old msma output message windows

            try
            {
                // Rainwater harvesting results. Load reads this file back only when the project
                // version is at least 2.4.
                string extensionStr = System.IO.Path.GetExtension(path);
                extensionStr += ".rwhresult";

                using (FileStream stream = System.IO.File.Create(System.IO.Path.ChangeExtension(path, extensionStr)))
                {
                    BinaryWriter writer = new BinaryWriter(stream);
                    this.rwhPrj.Serialize(writer);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {

            }


            // save msma2 OSD message windows


            try
            {
                // Load reads this file back into osdPrj_MSMA2 only when the project version is at
                // least 2.9.
                string extensionStr = System.IO.Path.GetExtension(path);
                extensionStr += ".osdMSMA2result";

                using (FileStream stream = System.IO.File.Create(System.IO.Path.ChangeExtension(path, extensionStr)))
                {
                    BinaryWriter writer = new BinaryWriter(stream);
                    this.osdPrj_MSMA2.Serialize(writer);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {


            }


            // save msma2 sed basin output message windows

            try
            {
                // The suffix is case-sensitive on case-sensitive file systems, so it must match
                // Load's ".SedBasinMSMA2result" exactly.
                string extensionStr = System.IO.Path.GetExtension(path);
                extensionStr += ".SedBasinMSMA2result";

                using (FileStream stream = System.IO.File.Create(System.IO.Path.ChangeExtension(path, extensionStr)))
                {
                    BinaryWriter writer = new BinaryWriter(stream);
                    this.sedPrj_MSMA2.Serialize(writer);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {


            }


            //save rwh msma2 output message windows

            try
            {
                string extensionStr = System.IO.Path.GetExtension(path);
                extensionStr += ".rwhMSMA2result";

                using (FileStream stream = System.IO.File.Create(System.IO.Path.ChangeExtension(path, extensionStr)))
                {
                    BinaryWriter writer = new BinaryWriter(stream);
                    this.rwhPrj_MSMA2.Serialize(writer);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {

            }

            // save msma2 simplified OSD message windows


            try
            {
                // Load reads this file back only when the project version is at least 3.2.
                string extensionStr = System.IO.Path.GetExtension(path);
                extensionStr += ".osdMSMA2SimplifiedMethodresult";

                using (FileStream stream = System.IO.File.Create(System.IO.Path.ChangeExtension(path, extensionStr)))
                {
                    BinaryWriter writer = new BinaryWriter(stream);
                    this.osdPrj_MSMA2_SimplifiedMethod.Serialize(writer);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {

            }




            //save rwh msma2 water balance output message windows

            try
            {
                // Load reads this file back only when the project version is at least 3.3.
                string extensionStr = System.IO.Path.GetExtension(path);
                extensionStr += ".rwhMSMA2WaterBalanceresult";

                using (FileStream stream = System.IO.File.Create(System.IO.Path.ChangeExtension(path, extensionStr)))
                {
                    BinaryWriter writer = new BinaryWriter(stream);
                    this.rwhPrj_MSMA2_WaterBalance.Serialize(writer);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {

            }

            // save output message windows


            try
            {
                // Load reads this file and the time-area file below back only when the project
                // version is at least 3.4.
                string extensionStr = System.IO.Path.GetExtension(path);
                extensionStr += ".detMSMA2Rationalresult";

                using (FileStream stream = System.IO.File.Create(System.IO.Path.ChangeExtension(path, extensionStr)))
                {
                    BinaryWriter writer = new BinaryWriter(stream);
                    this.detPrj_MSMA2_Rational.Serialize(writer);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {

            }


            // save output message windows


            try
            {
                string extensionStr = System.IO.Path.GetExtension(path);
                extensionStr += ".detMSMA2TimeArearesult";

                using (FileStream stream = System.IO.File.Create(System.IO.Path.ChangeExtension(path, extensionStr)))
                {
                    BinaryWriter writer = new BinaryWriter(stream);
                    this.detPrj_MSMA2_TimeArea.Serialize(writer);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {

            }


        }
        private void deserializeToDetPondVer2()
        {

        }
        /// <summary>
        /// Creates a fresh module object for every persisted section, passing in the parameter sets
        /// each constructor takes. Load and Save both use these fields without null checks, so they
        /// must be set, for example by this method, before either is called.
        /// </summary>
        private void PopulateMembers(ParaIDF idfParam, ParaSedBasin sedBasinParam, ParaOSD osdParam)
        {
            this.idfPrj = new BaseIDFProject();
            this.IDFProject_MSMA2 = new BaseIDFProject_MSMA2();
            this.osdPrj = new BaseOSDProject(osdParam);
            // The MSMA2 on-site detention module is built from both the IDF and the OSD
            // parameters. The pond, rational and time-area modules take only the IDF parameters.
            this.osdPrj_MSMA2 = new BaseOSDProject_MSMA2(idfParam, osdParam);
            this.rwhPrj = new BaseRWHProject();
            this.detPrj = new DetPondProject(idfParam);
            this.detPrj_MSMA2_Rational = new DetPondProject_MSMA2_Rational(idfParam);
            this.detPrj_MSMA2_TimeArea = new DetPondProject_MSMA2_TimeArea(idfParam);
            this.sedPrj = new SedBasinProject(sedBasinParam);
            // The MSMA2 sediment basin module takes both the sediment basin and the IDF
            // parameters.
            this.sedPrj_MSMA2 = new SedBasinProject_MSMA2(sedBasinParam, idfParam);
            this.rwhPrj_MSMA2 = new BaseRWHProject_MSMA2();
            this.osdPrj_MSMA2_SimplifiedMethod = new BaseOSDProject_MSMA2_SimplifiedMethod();
            this.rwhPrj_MSMA2_WaterBalance = new BaseRWHProject_MSMA2_WaterBalance();
        }
        /// <summary>
        /// Fills the existing module objects from the XML file at path and its side files. It does
        /// not call PopulateMembers, so it overwrites values in objects that already exist.
        /// Sections and result files are read in a fixed sequence, each gated by the file version.
        /// </summary>
        public void Load(string path)
        {
            XElement root = XDocument.Load(path).Root;
            // Name is required. A file without a Name element throws here, before anything else is
            // read.
            this.Name = root.Element("Name").Value;
            // FileVersion is optional, because older files may not have it.
            XElement tmp = root.Element("FileVersion");
            if (tmp != null)
            {
                this.Version = tmp.Value;
                

            }
            // If the element is missing or empty, the file is treated as version "1.0". With that
            // version only the IDF and OSD sections and the OSD result file are read.
            if (String.IsNullOrEmpty(this.Version) || tmp == null)
            {
                this.Version = "1.0";
            }
            double ver = 0;
            // The version string is compared as a number, so "3.4" becomes 3.4 and passes every
            // gate up to 3.4. If parsing fails, ver is left at 0 and every version-gated section
            // is skipped.
            double.TryParse(this.Version,out ver);

            tmp = root.Element("CurrentSelectedItem");
            if (tmp != null)
            {
                this.CurrentSelectedItem = tmp.Value;
            }

            // The IDF and OSD sections are read for every version and so must exist in every file.
            // parseIDFItems dereferences the element directly.
            this.parseIDFItems(root.Element("IDFItems"));
            // Each later section is parsed only from the version in which it first appears, so a
            // file written before then loads without that element being looked up.
            if (ver >= 2.7)
            { this.parseIDFItems_MSMA2(root.Element("IDFItems_MSMA2")); }
            this.parseOSDItems(root.Element("OSDItems"));
            if (ver >= 2.9)
            { this.parseOSDItems_MSMA2(root.Element("OSDItems_MSMA2")); }
            // The rational and time-area pond sections are parsed together from 2.8. Save writes
            // both, but their result files are read back only from 3.4.
            if (ver >= 2.0)
            { this.parseDetPondItems(root.Element("DetPondItems")); }
            if (ver >= 2.8)
            {
                this.parseDetPondItems_MSMA2(root.Element("DetPondItems_MSMA2"));
            }
            if (ver >= 2.8)
            {
                this.parseDetPondItems_MSMA2_Rational(root.Element("DetPondItems_MSMA2_Rational"));
                this.parseDetPondItems_MSMA2_TimeArea(root.Element("DetPondItems_MSMA2_TimeArea"));
            }
            if (ver >= 2.4)
            {
                this.parseRWHItems(root.Element("RWHItems"));
            }
            if (ver >= 2.6)
            {
                this.parseSedBasinItems(root.Element("SedBasinItems"));
            }

            if (ver >= 3.0)
            {
                this.parseSedBasinItems_MSMA2(root.Element("SedBasinItems_MSMA2"));
            }

            if (ver >= 3.1)
            {
                this.parseRWHItems_MSMA2(root.Element("RWHItems_MSMA2"));
            }

            //version 3.2
            if (ver >= 3.2)
            {
                this.parseOSDItems_MSMA2_SimplifiedMethod(root.Element("OSDItems_MSMA2_SimplifiedMethod"));
            }

            //version 3.3
            if (ver >= 3.3)
            {
                this.parseRWHItems_MSMA2_WaterBalance(root.Element("RWHItems_MSMA2_WaterBalance"));
            }

            // Result files are optional. Each is read only when its version gate passes and the
            // file exists. Otherwise the module keeps whatever state it already had.
            if (ver >= 2.0)
            {
                // Any exception while reading a result file is caught and discarded, so a damaged
                // side file leaves that module partly or wholly unread while Load goes on with the
                // others.
                try
                {
                    // Rebuilds the same name Save used: the project extension plus ".pondresult",
                    // for example "site.pcad.pondresult".
                    string extensionStr = System.IO.Path.GetExtension(path);
                    extensionStr += ".pondresult";

                    string detOutput = System.IO.Path.ChangeExtension(path, extensionStr);

                    if (System.IO.File.Exists(detOutput))
                    {
                        using (FileStream stream = System.IO.File.OpenRead(detOutput))
                        {
                            BinaryReader reader = new BinaryReader(stream);
                            this.detPrj.Deserialize(reader);
                            stream.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }




            // read osd serialized output windows message
            try
            {
                // The OSD result file has no version gate and is tried for every file.
                string extensionStr = System.IO.Path.GetExtension(path);
                extensionStr += ".osdresult";

                string preWetOutput = System.IO.Path.ChangeExtension(path, extensionStr);

                if (System.IO.File.Exists(preWetOutput))
                {
                    using (FileStream stream = System.IO.File.OpenRead(preWetOutput))
                    {
                        BinaryReader reader = new BinaryReader(stream);
                        this.osdPrj.Deserialize(reader);
                        stream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
            }



            // Rainwater harvesting results exist from version 2.4, the same gate as the RWHItems
            // section.
            if (ver >= 2.4)
            {
                // read rwh serialized output windows message
                try
                {
                    string extensionStr = System.IO.Path.GetExtension(path);
                    extensionStr += ".rwhresult";

                    string rwhOutput = System.IO.Path.ChangeExtension(path, extensionStr);

                    if (System.IO.File.Exists(rwhOutput))
                    {
                        using (FileStream stream = System.IO.File.OpenRead(rwhOutput))
                        {
                            BinaryReader reader = new BinaryReader(stream);
                            this.rwhPrj.Deserialize(reader);
                            stream.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }
            if (ver >= 2.6)
            {
                // read sed basin serialized output windows message
                try
                {
                    string extensionStr = System.IO.Path.GetExtension(path);
                    extensionStr += ".sedresult";

                    string sedBasinOutput = System.IO.Path.ChangeExtension(path, extensionStr);

                    if (System.IO.File.Exists(sedBasinOutput))
                    {
                        using (FileStream stream = System.IO.File.OpenRead(sedBasinOutput))
                        {
                            BinaryReader reader = new BinaryReader(stream);
                            this.sedPrj.Deserialize(reader);
                            stream.Close();
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }

            // read msma2 the serialized output windows message
            if (ver >= 2.9)
            {

                // MSMA2 on-site detention results are read from 2.9, matching the OSDItems_MSMA2
                // section.
                try
                {
                    string extensionStr = System.IO.Path.GetExtension(path);
                    extensionStr += ".osdMSMA2result";

                    string osdMSMA2Output = System.IO.Path.ChangeExtension(path, extensionStr);

                    if (System.IO.File.Exists(osdMSMA2Output))
                    {
                        using (FileStream stream = System.IO.File.OpenRead(osdMSMA2Output))
                        {
                            BinaryReader reader = new BinaryReader(stream);
                            this.osdPrj_MSMA2.Deserialize(reader);
                            stream.Close();
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }

            if (ver >= 3.0)
            {
                // read msma2 the serialized output windows message
                try
                {
                    string extensionStr = System.IO.Path.GetExtension(path);
                    extensionStr += ".SedBasinMSMA2result";

                    string sedMSMA2Output = System.IO.Path.ChangeExtension(path, extensionStr);

                    if (System.IO.File.Exists(sedMSMA2Output))
                    {
                        using (FileStream stream = System.IO.File.OpenRead(sedMSMA2Output))
                        {
                            BinaryReader reader = new BinaryReader(stream);
                            this.sedPrj_MSMA2.Deserialize(reader);
                            stream.Close();
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }

            // read msma2 the serialized rainwater harvesting output windows message
            if (ver >= 3.1)
            {
                try
                {
                    string extensionStr = System.IO.Path.GetExtension(path);
                    extensionStr += ".rwhMSMA2result";

                    string rwhMSMA2 = System.IO.Path.ChangeExtension(path, extensionStr);

                    if (System.IO.File.Exists(rwhMSMA2))
                    {
                        using (FileStream stream = System.IO.File.OpenRead(rwhMSMA2))
                        {
                            BinaryReader reader = new BinaryReader(stream);
                            this.rwhPrj_MSMA2.Deserialize(reader);
                            stream.Close();
                        }
                    }
                }
                catch (Exception ex)
                {

                }


            }

            if (ver >= 3.2)
            {
                try
                {
                    string extensionStr = System.IO.Path.GetExtension(path);
                    extensionStr += ".osdMSMA2SimplifiedMethodresult";

                    string osdMSMA2Simplifiedoutput = System.IO.Path.ChangeExtension(path, extensionStr);

                    if (System.IO.File.Exists(osdMSMA2Simplifiedoutput))
                    {
                        using (FileStream stream = System.IO.File.OpenRead(osdMSMA2Simplifiedoutput))
                        {
                            BinaryReader reader = new BinaryReader(stream);
                            this.osdPrj_MSMA2_SimplifiedMethod.Deserialize(reader);
                            stream.Close();
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }

            if (ver >= 3.3)
            {
                try
                {
                    string extensionStr = System.IO.Path.GetExtension(path);
                    extensionStr += ".rwhMSMA2WaterBalanceresult";

                    string rwhMSMA2Waterbalance = System.IO.Path.ChangeExtension(path, extensionStr);

                    if (System.IO.File.Exists(rwhMSMA2Waterbalance))
                    {
                        using (FileStream stream = System.IO.File.OpenRead(rwhMSMA2Waterbalance))
                        {
                            BinaryReader reader = new BinaryReader(stream);
                            this.rwhPrj_MSMA2_WaterBalance.Deserialize(reader);
                            stream.Close();
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }

            // The rational pond results are read from 3.4 even though its XML section is parsed
            // from 2.8. A file between 2.8 and 3.4 gets its rational inputs but no stored results.
            if (ver >= 3.4)
            {
                try
                {
                    string extensionStr = System.IO.Path.GetExtension(path);
                    extensionStr += ".detMSMA2Rationalresult";

                    string detMSMA2Rationaloutput = System.IO.Path.ChangeExtension(path, extensionStr);

                    if (System.IO.File.Exists(detMSMA2Rationaloutput))
                    {
                        using (FileStream stream = System.IO.File.OpenRead(detMSMA2Rationaloutput))
                        {
                            BinaryReader reader = new BinaryReader(stream);
                            this.detPrj_MSMA2_Rational.Deserialize(reader);
                            stream.Close();
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }

            if (ver >= 3.4)
            {

                try
                {
                    string extensionStr = System.IO.Path.GetExtension(path);
                    extensionStr += ".detMSMA2TimeArearesult";

                    string detMSMA2TimeAreaOutput = System.IO.Path.ChangeExtension(path, extensionStr);

                    if (System.IO.File.Exists(detMSMA2TimeAreaOutput))
                    {
                        using (FileStream stream = System.IO.File.OpenRead(detMSMA2TimeAreaOutput))
                        {
                            BinaryReader reader = new BinaryReader(stream);
                            this.detPrj_MSMA2_TimeArea.Deserialize(reader);
                            stream.Close();
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }
        /// <summary>
        /// Copies rainfall IDF settings from each IDF element under root into the single idfPrj. If
        /// there are several, later elements overwrite earlier ones, so the last one wins.
        /// StormDuration, ARI, State, Location and RainfallDepth are required and throw if missing.
        /// The other fields are optional.
        /// </summary>
        private void parseIDFItems(XElement root)
        {
            foreach (XElement idf in root.Descendants("IDF"))
            {
                this.idfPrj.StormDuration = System.Convert.ToDouble(idf.Element("StormDuration").Value);
                // Enum.Parse expects an ARIValues member name, or a numeric string. Any other text
                // throws and stops the load.
                this.idfPrj.ARI = (ARIValues)Enum.Parse(typeof(ARIValues), idf.Element("ARI").Value);
                this.idfPrj.State = idf.Element("State").Value;
                this.idfPrj.Location = idf.Element("Location").Value;
                // Called only after both State and Location are assigned, because it uses those
                // two values.
                this.idfPrj.SetLocation(this.idfPrj.State, this.idfPrj.Location);
                // Assigned after SetLocation, so the saved depth is the value left on idfPrj
                // whatever SetLocation sets.
                this.idfPrj.RainfallDepth = System.Convert.ToDouble(idf.Element("RainfallDepth").Value);

                // The CustomFd element feeds Fd, while the Fd element below feeds OriginalFd. The
                // XML name and the property name are swapped relative to each other.
                XElement tmp = idf.Element("CustomFd");
                if (tmp != null)
                {
                    this.idfPrj.Fd = System.Convert.ToDouble(tmp.Value);
                }

                tmp = idf.Element("Fd");
                if (tmp != null)
                {
                    this.idfPrj.OriginalFd = System.Convert.ToDouble(tmp.Value);
                }

                // A missing UseCustomFD flag is read as false, so older files fall back to the
                // non-custom factor.
                tmp = idf.Element("UseCustomFD");
                if (tmp != null)
                {
                    this.idfPrj.CustomFD = System.Convert.ToBoolean(tmp.Value);
                }
                else
                {
                    this.idfPrj.CustomFD = false;
                }

                tmp = idf.Element("OriginalRainfallDepth");
                if (tmp != null)
                { this.idfPrj.OriginalRainfallDepth = System.Convert.ToDouble(tmp.Value); }

                // As with the FD flag, a missing UseCustomRainfallDepth element means false.
                tmp = idf.Element("UseCustomRainfallDepth");
                if (tmp != null)
                {
                    this.idfPrj.CustomRainfallDepth = System.Convert.ToBoolean(tmp.Value);
                }
                else
                {

                    this.idfPrj.CustomRainfallDepth = false;
                }


                // Progress is optional. When the element is absent, ProjectProgress keeps its
                // existing value.
                tmp = idf.Element("ProjectProgress");
                if (tmp != null)
                {
                    this.idfPrj.ProjectProgress = (DALSARIO.Parameters.ProjectStateEnum)Enum.Parse(typeof(DALSARIO.Parameters.ProjectStateEnum), tmp.Value);
                }
            }
        }
        /// <summary>
        /// Reads each IDF_MSMA2 element under root into IDFProject_MSMA2. StormDuration goes into
        /// StormDurationHours, and ARI is required. The location block is read only when
        /// LocationIndex is present. Coordinates and progress are each optional and are left
        /// unchanged when missing.
        /// </summary>
        private void parseIDFItems_MSMA2(XElement root)
        {
            foreach (XElement idf in root.Descendants("IDF_MSMA2"))
            {
                this.IDFProject_MSMA2.StormDurationHours = System.Convert.ToDouble(idf.Element("StormDuration").Value);
                // ARI must be set before the location block, because the coefficient lookup below
                // indexes by this ARI value.
                this.IDFProject_MSMA2.ARI = (ARIValues)Enum.Parse(typeof(ARIValues), idf.Element("ARI").Value);





                // When LocationIndex is present, State and Location become required, and a missing
                // one throws.
                XElement tmp = idf.Element("LocationIndex");
                if (tmp != null)
                {
                    this.IDFProject_MSMA2.LocationIndex = System.Convert.ToInt32(tmp.Value);
                    this.IDFProject_MSMA2.State = idf.Element("State").Value;
                    this.IDFProject_MSMA2.Location = idf.Element("Location").Value;
                    this.IDFProject_MSMA2.SetLocation(this.IDFProject_MSMA2.State, this.IDFProject_MSMA2.Location);
                    // An index of -1 skips the coefficient lookup, so the coefficients stay as
                    // they were. Any other index must be valid for FC4UrbanCentre.Instance.List,
                    // or the lookup throws.
                    if (this.IDFProject_MSMA2.LocationIndex != -1)
                    {
                        // Picks the coefficient set for the saved location and ARI. For index 3 it
                        // takes List[3].coef[ARI] and assigns it to IDFCoefficient.Coefficients,
                        // after SetLocation has run.
                        this.IDFProject_MSMA2.IDFCoefficient.Coefficients = DALSARIO.PondCAD.Engine.IDF_MSMA2.FC4UrbanCentre.Instance.List[this.IDFProject_MSMA2.LocationIndex].coef[this.IDFProject_MSMA2.ARI];
                    }
                }


                // Latitude and longitude are stored as separate degree, minute and second values.
                // Each is read independently, so a partial set updates only the parts that are
                // present.
                tmp = idf.Element("LatitudeDeg");
                if (tmp != null)
                {
                    this.IDFProject_MSMA2.LatitudeDeg = System.Convert.ToDouble(tmp.Value);
                }

                tmp = idf.Element("LatitudeMin");
                if (tmp != null)
                {
                    this.IDFProject_MSMA2.LatitudeMin = System.Convert.ToDouble(tmp.Value);
                }

                tmp = idf.Element("LatitudeSec");
                if (tmp != null)
                {
                    this.IDFProject_MSMA2.LatitudeSec = System.Convert.ToDouble(tmp.Value);
                }

                tmp = idf.Element("LongitudeDeg");
                if (tmp != null)
                {
                    this.IDFProject_MSMA2.LongitudeDeg = System.Convert.ToDouble(tmp.Value);
                }

                tmp = idf.Element("LongitudeMin");
                if (tmp != null)
                {
                    this.IDFProject_MSMA2.LongitudeMin = System.Convert.ToDouble(tmp.Value);
                }

                tmp = idf.Element("LongitudeSec");
                if (tmp != null)
                {
                    this.IDFProject_MSMA2.LongitudeSec = System.Convert.ToDouble(tmp.Value);
                }

                // As in parseIDFItems, a missing ProjectProgress element leaves the current value,
                // and an unknown name throws from Enum.Parse.
                tmp = idf.Element("ProjectProgress");
                if (tmp != null)
                {
                    this.IDFProject_MSMA2.ProjectProgress = (DALSARIO.Parameters.ProjectStateEnum)Enum.Parse(typeof(DALSARIO.Parameters.ProjectStateEnum), tmp.Value);
                }
               
            }
        }
    }
}
