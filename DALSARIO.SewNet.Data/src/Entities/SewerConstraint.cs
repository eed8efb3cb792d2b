/*
 * Holds a sewer's design limits as nine settable doubles: ranges for inverse gradient, manhole
 * depth, sewer depth and velocity, plus a minimum cover. It is stored as version 1 by writing the
 * nine values in a fixed order, which Deserialize reads back in the same order.
 */
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.SewNet.Data.Entities
{
    public class SewerConstraint : IMESSerializable
    {
        public double MinInverseGradient { get; set ; }

        public double MaxInverseGradient { get; set; }

        public double MaxMHDepth { get; set; }

        public double MinMHDepth { get; set; }

        public double MinSewerDepth { get; set; }

        public double MaxSewerDepth { get; set; }

        public double MinVelocity { get; set; }

        public double MaxVelocity { get; set; }

        public double MinCover { get; set; }

        public uint Version => 1;

        /// <summary>
        /// The write order differs from the declaration order, with MaxMHDepth first and the
        /// gradient limits last. Deserialize must follow this exact sequence.
        /// </summary>
        public void Serialize (IMESSerializer writer)
        {
            writer.Write(MaxMHDepth);
            writer.Write(MinMHDepth);
            writer.Write(MinSewerDepth);
            writer.Write(MaxSewerDepth);
            writer.Write(MinVelocity);
            writer.Write(MaxVelocity);
            writer.Write(MinCover);
            writer.Write(MinInverseGradient);
            writer.Write(MaxInverseGradient);
        }

        /// <summary>
        /// The version argument is not consulted, so any stored version is read as these nine
        /// doubles.
        /// </summary>
        public void Deserialize (IMESDeserializer reader, uint version)
        {
            MaxMHDepth = reader.ReadDouble();
            MinMHDepth = reader.ReadDouble();
            MinSewerDepth = reader.ReadDouble();
            MaxSewerDepth = reader.ReadDouble();
            MinVelocity = reader.ReadDouble();
            MaxVelocity = reader.ReadDouble();
            MinCover = reader.ReadDouble();
            MinInverseGradient = reader.ReadDouble();
            MaxInverseGradient = reader.ReadDouble();
        }
    }
}
