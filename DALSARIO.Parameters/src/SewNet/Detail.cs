using System;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using DALSARIO.Parameters.Converter;
using System.IO;

namespace DALSARIO.Parameters.SewNet
{
    /// <summary>
    /// detail
    /// </summary>
    public class Detail : IMESSerialize, IMESCopy<Detail>
    {
        /// <summary>
        /// gets the detail layers
        /// </summary>
        public DetailLayers DetailLayers { get; private set; }

        /// <summary>
        /// gets the version
        /// </summary>
        internal int Version
        {
            // Serialize always writes this version, and Deserialize accepts only this value.
            get { return 1; }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public Detail()
        {
            // DetailLayers is created once with a private setter. LoadDefaults resets its contents
            // instead of replacing it.
            DetailLayers = new DetailLayers();
            
            LoadDefaults();
        }

        /// <summary>
        /// reset this instance to its default values
        /// </summary>
        public void LoadDefaults()
        {
            DetailLayers.LoadDefaults();
        }

        void Serialize1(BinaryWriter writer)
        {
            DetailLayers.Serialize(writer);
        }

        /// <summary>
        /// serialize this instance
        /// </summary>
        /// <param name="writer">DALSARIOBinaryWriter</param>
        public void Serialize(BinaryWriter writer)
        {
            // The version comes before the layer data so Deserialize can reject unknown formats
            // before reading anything else.
            writer.Write(Version);
            Serialize1(writer);
        }

        void deserialize1(BinaryReader reader)
        {
            DetailLayers.Deserialize(reader);
        }

        /// <summary>
        /// deserialize this instance
        /// </summary>
        /// <param name="reader">source reader</param>
        public void Deserialize(BinaryReader reader)
        {
            int v = reader.ReadInt32();
            
            // Only version 1 is read. Any other value throws SerializeVersionNotFound, and the
            // rest of the stream is left unread.
            if (v == 1)
            {
                deserialize1(reader);
                return;
            }

            throw new SerializeVersionNotFound(v);
        }

        #region IMESCopy Detail Members

        /// <summary>
        /// Copies this instance to the target
        /// </summary>
        /// <param name="target">targetted Detail</param>
        public void CopyTo(Detail target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<Detail>(this, target);            
        }

        /// <summary>
        /// Copies the source to this instance
        /// </summary>
        /// <param name="source">Detail source</param>
        public void CopyFrom(Detail source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<Detail>(source, this);
        }

        #endregion
    }
}
