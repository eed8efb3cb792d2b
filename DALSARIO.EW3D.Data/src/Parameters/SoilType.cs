/*
 * Represents a soil type that is identified by Mark and has a Description. Both are written and
 * read as two strings, in that order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;


namespace DALSARIO.EW3D.Data.Parameters
{
    public class SoilType : ObservableObject, IMESSerializable, IMarkedEntity
    {
        public string Mark
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string Description
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
        /// <summary>
        /// Each access builds a new instance, so a caller can change the result without affecting
        /// other callers.
        /// </summary>
        public static SoilType Default
        {
            get { return new SoilType(){Mark = "Normal",Description = "Normal"}; }
        }

        #region Serialization

        public uint Version 
        {
            get { return 1; } 
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.Mark);
            writer.Write(this.Description);
        }

        /// <summary>
        /// The version argument is ignored because only format version 1 exists.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            this.Mark = reader.ReadString();
            this.Description = reader.ReadString();
        }

        #endregion
    }
}
