/*
 * Box variant with an extra Cantilever length. It reuses the Box geometry and dimension text, and
 * it adds only its own Accept dispatch and serialized part.
 */
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Library.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace DALSARIO.DraNet.Data.DrainDimensions
{
    public class SUDrain : Box, IMESSerializable
    {
        public SUDrain() : base(null)
        { }
        public SUDrain(DrainType parent) : base(parent)
        { }
        public override void Accept(DimensionsVisitor visitor)
        {
            // Dispatches to the SUDrain overload, which the dimension text renders exactly as a
            // Box.
            visitor.Visit(this);
        }
        public override DrainTypes.DrainTypes.ID DrainTypeID => DrainTypes.DrainTypes.ID.SUDrain;
        #region Serialization
        uint IMESSerializable.Version => 1;
        /// <summary>
        /// Its explicit implementation writes only Cantilever, as version 1. Cantilever takes no
        /// part in any area, perimeter or dimension text.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Cantilever);
        }
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Need to match interface.")]
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Cantilever = reader.ReadDouble();
        }
        #endregion Serialization
        public double Cantilever
        {
            get => Get<double>();
            set => Set(value);
        }
    }
}
