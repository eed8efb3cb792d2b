/*
 * Stores one 3D display setting, whether to avoid Z-fighting, as an observable flag saved as a
 * single boolean.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Common.Data.Parameters;

public class Common3DSettings : ObservableObject, IMESSerializable
{
        public Common3DSettings()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether to avoid the Z-fighting issue.
        /// </summary>
        public bool AvoidZFighting
        {
                get => Get<bool>();
                set => Set(value);
        }

        public uint Version => 1;

        /// <summary>
        /// Reads back the single boolean written by Serialize. The version is not checked because
        /// only version 1 exists.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
                AvoidZFighting = reader.ReadBoolean();
        }

        public void Serialize(IMESSerializer writer)
        {
                writer.Write(AvoidZFighting);
        }
}
