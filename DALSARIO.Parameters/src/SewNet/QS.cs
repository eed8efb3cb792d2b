/*
 * Holds four depth settings for sewer pipes and manholes, each pair a starting depth and an
 * increment in metres, defaulting to 1.0 and 0.5. The attributes group and order them for a
 * property grid. Serialize writes a version number and then the four doubles, and Deserialize
 * accepts only version 1, reading the doubles back in the same order.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.ComponentModel;
using System.IO;

namespace DALSARIO.Parameters.SewNet
{
    public class QS : IMESSerialize
    {
        public QS()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            PipeStartingDepth = 1.0;
            PipeIncrement = 0.5;
            NodeStartingDepth = 1.0;
            NodeIncrement = 0.5;
        }

        [Category("Pipe")]
        [DisplayName("Starting Depth (m)")]
        [PropertyOrder(1)]
        public double PipeStartingDepth { get; set; }
        [Category("Pipe")]
        [DisplayName("Depth Increment (m)")]
        [PropertyOrder(2)]
        public double PipeIncrement { get; set; }
        [Category("Manhole (Node)")]
        [DisplayName("Starting Depth (m)")]
        [PropertyOrder(3)]
        public double NodeStartingDepth { get; set; }
        [Category("Manhole (Node)")]
        [DisplayName("Depth Increment (m)")]
        [PropertyOrder(4)]
        public double NodeIncrement { get; set; }

        #region Serialization
        /// <summary>
        /// Field order here is the stream layout, so Deserialize1 must read the same four doubles
        /// in the same sequence or every value shifts.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            const int currentVersion = 1;
            writer.Write(currentVersion);
            writer.Write(PipeStartingDepth);
            writer.Write(PipeIncrement);
            writer.Write(NodeStartingDepth);
            writer.Write(NodeIncrement);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Any version other than 1 throws SerializeVersionNotFound carrying the number read,
            // and no property is changed.
            var version = reader.ReadInt32();
            if (version == 1)
                this.Deserialize1(reader);
            else
                throw new SerializeVersionNotFound(version);
        }

        private void Deserialize1(BinaryReader reader)
        {
            PipeStartingDepth = reader.ReadDouble();
            PipeIncrement = reader.ReadDouble();
            NodeStartingDepth = reader.ReadDouble();
            NodeIncrement = reader.ReadDouble();
        }
        #endregion Serialization
    }
}
