/*
 * Holds the starting depths and increments for pipes and nodes, with matching defaults for both,
 * and stores them as four doubles in a fixed order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.SewNet.Data.Parameters
{
    public class QSParams : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Pipes and nodes start with the same values: a depth of 1 and an increment of 0.5.
        /// </summary>
        public QSParams()
        {
            PipeStartingDepth = 1;
            PipeIncrement = 0.5;
            NodeStartingDepth = 1;
            NodeIncrement = 0.5;
        }

        public double PipeStartingDepth
        {
            get => Get<double>();
            set => Set(value);
        }

        public double PipeIncrement
        {
            get => Get<double>();
            set => Set(value);
        }

        public double NodeStartingDepth
        {
            get => Get<double>();
            set => Set(value);
        }

        public double NodeIncrement
        {
            get => Get<double>();
            set => Set(value);
        }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(PipeStartingDepth);
            writer.Write(PipeIncrement);
            writer.Write(NodeStartingDepth);
            writer.Write(NodeIncrement);
        }

        /// <summary>
        /// Version is ignored. All four fields are doubles, so a read order that differs from
        /// Serialize would load silently with the values swapped.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            PipeStartingDepth = reader.ReadDouble();
            PipeIncrement = reader.ReadDouble();
            NodeStartingDepth = reader.ReadDouble();
            NodeIncrement = reader.ReadDouble();
        }
    }
}
