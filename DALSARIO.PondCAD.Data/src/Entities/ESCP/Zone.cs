/*
 * Names a zone of the site. Its only state is Name, which ToString returns and the serializer
 * writes as one string. The class defines no Equals or == of its own.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.ESCP
{
    public class Zone : ObservableObject, IMESSerializable
    {
        public string Name
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public Zone(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The default zone has an empty name.
        /// </summary>
        public Zone(): this(string.Empty)
        {

        }

        public override string ToString()
        {
            return Name;
        }

        #region Implementation of IMESSerializable

        public uint Version
        {
            get
            {
                return 1;
            }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Name);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Name = reader.ReadString();
        }
        #endregion
    }
}
