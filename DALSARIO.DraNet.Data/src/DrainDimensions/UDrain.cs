/*
 * Abstract Box variant that adds a td length. Both the UDrainStandard and UDrainDWF kinds are
 * printed by the dimension-only visitor as the Box text followed by td.
 */
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Library.Serialization;
using System.Diagnostics.CodeAnalysis;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.DraNet.Data.DrainDimensions
{
    /// <summary>
    /// Abstruct class for UDrain.
    /// </summary>
    public abstract class UDrain : Box, IMESSerializable
    {
        public UDrain() : base(null)
        { }
        public UDrain(DrainType parent) : base(parent)
        { }

        public double td
        {
            get => Get<double>();
            set => Set(value);
        }

        #region Serialization
        /// <summary>
        /// Its explicit IMESSerializable members, at version 1, write and read only td, in the same
        /// single-value layout.
        /// </summary>
        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(td);
        }
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Need to match interface.")]
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            td = reader.ReadDouble();
        }
        #endregion Serialization
    }
}
