/*
 * Holds one named factor value. It is written as a string followed by a double and read back in
 * that same order. The parameterless constructor gives an empty name and a factor of zero.
 */
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.PondCAD.Data.Parameters.ESCP
{
    public class CFactor:IMESSerializable
    {
        #region Constructors

        public CFactor():this(string.Empty,0)
        {
        }

        public CFactor(string name, double factor)
        {
            this.Name = name;
            this.Factor = factor;
        }

        #endregion

        #region Properties

        public string Name { get; set; }
        public double Factor { get; set; }

        #endregion

        #region  Serialization

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.Name);
            writer.Write(this.Factor);
        }

        /// <summary>
        /// The version argument is not checked, so both fields are always read and their order must
        /// match Serialize.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            this.Name = reader.ReadString();
            this.Factor = reader.ReadDouble();
        }

        #endregion
    }
}
