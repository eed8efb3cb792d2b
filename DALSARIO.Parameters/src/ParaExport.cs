/*
 * Holds the export drawing format, shown in a property grid under Batch Export, and saves it as
 * Int32 version 1 followed by the format as an Int32. The constructor applies the default Dwg2010,
 * Deserialize overwrites it from the stream, and copying goes through Copy.CopyObject.
 */
using System.ComponentModel;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using DALSARIO.Parameters.Converter;
namespace DALSARIO.Parameters
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ParaExport : IMESSerialize, IMESCopy<ParaExport>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ParaExport()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Autodesk drawing format
        /// </summary>
        [Category("Batch Export")]
        [DisplayName("Drawing Format")]
        [Description("Drawing format and its version to be used when exporting")]
        [TypeConverter(typeof(MSMA_EditionConverter))]
        public DrawingFormatVersion DrawingFormatVersion { get; set; }

        /// <summary>
        /// Load defaults
        /// </summary>
        public void LoadDefaults()
        {
            this.DrawingFormatVersion = DrawingFormatVersion.Dwg2010;
        }

        /// <summary>
        /// Serialize
        /// </summary>
        /// <param name="writer"></param>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(1);
            // The enum is stored as its integer value, so changing the member values of
            // DrawingFormatVersion changes what saved records mean.
            writer.Write((int)this.DrawingFormatVersion);
            
        }

        /// <summary>
        /// Deserialize
        /// </summary>
        /// <param name="reader"></param>
        public void Deserialize(BinaryReader reader)
        {
            reader.ReadInt32();
            // The version number is skipped without a check, and the stored integer is cast to
            // DrawingFormatVersion without a range check, so any value is accepted as it is.
            this.DrawingFormatVersion = (DrawingFormatVersion)reader.ReadInt32();
        }

        /// <summary>
        /// Copy to target
        /// </summary>
        /// <param name="target"></param>
        public void CopyTo(ParaExport target)
        {
            Copy.CopyObject(this, target);
        }

        /// <summary>
        /// Copy from source
        /// </summary>
        /// <param name="source"></param>
        public void CopyFrom(ParaExport source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
