using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Parameters.RetainingWalls
{
    /// <summary>
    /// Represents the design of a retaining wall structure
    /// </summary>
    public sealed class RetainingWallDesign : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Serialization constructor
        /// </summary>
        private RetainingWallDesign() {}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The type of the design</param>
        /// <param name="dimensions">The dimensions of the sides</param>
        public RetainingWallDesign(RetainingWallDesigns name, double[] dimensions)
        {
            // Name is get-only and not serialized, so a loaded design takes its name from the
            // default entry it is matched to.
            Name = name;
            Dimensions = dimensions;
        }

        /// <summary>
        /// Name of the design
        /// </summary>
        public RetainingWallDesigns Name { get; }

        /// <summary>
        /// Dimensions of the legs
        /// </summary>
        public double[] Dimensions
        {
            get => Get<double[]>();
            set => Set(value);
        }

        /// <summary>
        /// Serialization version
        /// </summary>
        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Serializes the retaining wall structure design
        /// </summary>
        /// <param name="writer">The serializer</param>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // The length is written first so Deserialize knows how many doubles follow.
            writer.Write(Dimensions.Length);
            foreach(var d in Dimensions)
                writer.Write(d);
        }

        /// <summary>
        /// Deserializes the retianing wall structure design
        /// </summary>
        /// <param name="reader">The deserializer</param>
        /// <param name="version">The serialization version</param>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            var count = reader.ReadInt32();
            // The array is assigned before it is filled, so Set fires once with zeros and element
            // writes raise no change.
            Dimensions = new double[count];
            for (int i = 0; i < count; i++)
            {
                Dimensions[i] = reader.ReadDouble();
            }
        }
    }
}
