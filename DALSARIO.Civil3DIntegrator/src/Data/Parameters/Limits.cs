/*
 * Keeps one unsigned count, NSignificantDigit, which starts at 2 and is written and read as a
 * 32-bit unsigned value.
 */
using DALSARIO.Library.Serialization;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public class Limits:IMESSerializable
    {
        public Limits()
        {
            NSignificantDigit = 2;
        }

        /// <summary>
        /// Unsigned, so it cannot go below zero.
        /// </summary>
        public uint NSignificantDigit { get; set; }

        #region Serialization
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(NSignificantDigit);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            NSignificantDigit = reader.ReadUInt32();
        }

        public uint Version => 1;
        #endregion
    }
}
