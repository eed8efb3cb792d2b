/*
 * Keeps the IFC schema version chosen for export, using the Xbim schema enum, and saves it as one
 * enum value.
 */
using Xbim.Common.Step21;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Common.Data.Parameters;

public class CompatibilityOptions : ObservableObject, IMESSerializable
{
        /// <summary>
        /// Defaults to IFC 2x3 until a stored value is read.
        /// </summary>
        public CompatibilityOptions()
        {
                IFCSchema = XbimSchemaVersion.Ifc2X3;
        }

        /// <summary>
        /// Gets or sets the schema version of the generated IFC file.
        /// </summary>
        public XbimSchemaVersion IFCSchema
        {
                get => Get<XbimSchemaVersion>();
                set => Set(value);
        }

        public uint Version => 1;

        public void Deserialize(IMESDeserializer reader, uint version)
        {
                IFCSchema = reader.ReadEnum<XbimSchemaVersion>();
        }

        public void Serialize(IMESSerializer writer)
        {
                writer.Write(IFCSchema);
        }
}
