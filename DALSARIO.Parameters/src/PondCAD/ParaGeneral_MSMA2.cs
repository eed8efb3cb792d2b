/*
 * Exposes general project and company details for a property grid. Three properties, CompanyName,
 * Description and Designer, read and write through a shared IParaGeneral object passed to the
 * constructor; the other four are stored here. Only the four local strings go into the binary
 * stream, so the forwarded values are neither written nor restored by this class. Deserialize
 * accepts version 1, which also holds three strings it reads and throws away, and version 2, which
 * holds just the four local strings.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.ComponentModel;
using System.IO;

namespace DALSARIO.Parameters.PondCAD
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ParaGeneral_MSMA2 : IMESSerialize, IMESCopy<ParaGeneral_MSMA2>
    {
        #region Constructor
        public ParaGeneral_MSMA2(IParaGeneral paraGeneral)
        {
            // Replaces the ParaGeneral created by the field initializer, which runs before this
            // body. LoadDefaults is called afterwards, so it writes its defaults into the caller's
            // shared object.
            m_paraGeneral = paraGeneral;
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            // The local strings start as empty rather than null; BinaryWriter.Write throws
            // ArgumentNullException for a null string, so Serialize relies on them staying
            // non-null.
            DetailedInformation = string.Empty;
            FileNo = string.Empty;
            Description = "My Job Description";
            Designer = "My Name";
            Checker = string.Empty;
            // Because this setter forwards to the shared object, creating a new instance resets
            // the company name there to this text.
            CompanyName = "My Company Name";
            CompanyLogoPath = string.Empty;
        }
        #endregion
        #region Fields
        /// <summary>
        /// The instance created here lasts only until the constructor assigns the parameter.
        /// </summary>
        private IParaGeneral m_paraGeneral = new ParaGeneral();
        #endregion
        #region Company Information

        [Category("\tCompany Information")]
        [DisplayName("Company Name")]
        [PropertyOrder(1)]
        [Description("Name of the company.")]
        public string CompanyName
        {
            get
            {
                // No value is held here; reads and writes go straight to the shared object, so
                // other holders of it see the change.
                return m_paraGeneral.CompanyName;
            }

            set
            {
                m_paraGeneral.CompanyName = value;
            }
        }

        [Category("\tCompany Information")]
        [DisplayName("Company Logo")]
        [PropertyOrder(2)]
        [Description("Company Logo.")]
        public string CompanyLogoPath { get; set; }

        #endregion
        #region Project Information

        [Category("Project Information")]
        [DisplayName("Detailed Info")]
        [PropertyOrder(1)]
        [Description("Detailed Information")]
        public string DetailedInformation { get; set; }

        [Category("Project Information")]
        [DisplayName("File No.")]
        [PropertyOrder(2)]
        [Description("Project File no.")]
        public string FileNo { get; set; }

        [Category("Project Information")]
        [DisplayName("Description")]
        [PropertyOrder(3)]
        [Description("Description of the project.")]
        public string Description
        {
            get
            {
                return m_paraGeneral.ProjectName;
            }

            set
            {
                // Description maps to ProjectName on the shared object.
                m_paraGeneral.ProjectName = value;
            }
        }

        [Category("Project Information")]
        [DisplayName("Designer")]
        [PropertyOrder(4)]
        [Description("Designer's name of the project.")]
        public string Designer
        {
            get
            {
                return m_paraGeneral.DesignerName;
            }

            set
            {
                m_paraGeneral.DesignerName = value;
            }
        }

        [Category("Project Information")]
        [DisplayName("Checker")]
        [PropertyOrder(5)]
        [Description("Checker's name of the project.")]
        public string Checker { get; set; }

        #endregion

        #region General Methods
        public void Serialize(BinaryWriter writer)
        {
            int version;
            version = 2;

            writer.Write(version);

            // These four strings are written in a fixed order, and DeserializeVer2 reads them back
            // in the same order.
            writer.Write(DetailedInformation);
            writer.Write(FileNo);            
            writer.Write(Checker);            
            writer.Write(CompanyLogoPath);            
        }

        public void Deserialize(BinaryReader reader)
        {
            int version;
            version = reader.ReadInt32();

            // Version 1 and version 2 have different layouts; any other value throws before any
            // field is read.
            if (version == 1)
                DeserializeVer1(reader);
            else if (version == 2)
                DeserializeVer2(reader);
            else
                throw new Exception("Invalid Version : DALSARIO.Parameters.ParaGeneral.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            DetailedInformation = reader.ReadString();
            FileNo = reader.ReadString();
            // Version 1 streams hold seven strings; the project name, designer name and
            // endorsed-by name are read only to move past them, so the shared object is not
            // changed by a load.
            reader.ReadString();//Project Name
            reader.ReadString();// Designer's Name
            Checker = reader.ReadString();
            reader.ReadString();// Endorsed by Name
            CompanyLogoPath = reader.ReadString();

        }

        private void DeserializeVer2(BinaryReader reader)
        {
            // The order matches Serialize: detailed information, file number, checker, then the
            // logo path.
            DetailedInformation = reader.ReadString();
            FileNo = reader.ReadString();
            Checker = reader.ReadString();
            CompanyLogoPath = reader.ReadString();

        }
        #endregion
        #region DALSARIO Utilities Interface Members
        /// <summary>
        /// Copying uses Copy.CopyObject, with this object as the source in CopyTo and as the target
        /// in CopyFrom.
        /// </summary>
        public void CopyTo(ParaGeneral_MSMA2 target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaGeneral_MSMA2 source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
