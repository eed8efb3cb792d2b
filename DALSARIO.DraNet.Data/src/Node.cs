/*
 * Holds one network node as observable properties and writes and reads it in a versioned binary
 * layout. X and Y are only views onto the stored Position point. Serialize always writes layout 6,
 * and Deserialize picks a reader by the stored version. The readers for versions 2 to 4 and 6 each
 * run the previous reader first, then read the fields that version added. Versions 1 to 4 also
 * carry a legacy invert level and iterate flag, which go only into ILLegacy and IterateILLegacy.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Networks.Data;
using DALSARIO.NodeBranchCompute.Data;

namespace DALSARIO.DraNet.Data
{
    public class Node : ObservableObject, INode
    {
        /// <summary>
        /// Starts with an empty XData dictionary and a new mark display setting, since Serialize
        /// writes both.
        /// </summary>
        public Node()
        {
            XData = new Dictionary<OtherSoftwareType, long>();
            NodeMarkDisplay = new NodeMarkDisplaySetting();
        }

        /// <summary>
        /// Takes the INode values onto this node; X and Y are set after Position and rebuild it
        /// from the same coordinates. XData and NodeMarkDisplay take whatever objects the source
        /// returns, and the legacy invert fields keep their defaults.
        /// </summary>
        public Node(INode copyFrom)
        {
            Mark = copyFrom.Mark;
            Position = copyFrom.Position;
            X = copyFrom.X;
            Y = copyFrom.Y;
            GroundLevel = copyFrom.GroundLevel;
            DepthBelowInvert = copyFrom.DepthBelowInvert;
            Rotation = copyFrom.Rotation;
            XData = copyFrom.XData;
            NodeMarkDisplay = copyFrom.NodeMarkDisplay;
        }

        public NodeMarkDisplaySetting NodeMarkDisplay
        {
            get => Get<NodeMarkDisplaySetting>();
            set => Set(value);
        }

        public override string ToString()
        {
            return this.Mark.ToString();
        }

        public double Rotation
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double DepthBelowInvert
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public String Mark
        {
            get { return this.Get<String>(); }
            set { this.Set(value); }
        }

        public PointD Position
        {
            get => Get<PointD>();
            set => Set(value);
        }

        /// <summary>
        /// Reading gives Position.X; writing replaces Position with a new point that keeps the
        /// current Y, so the change goes through the Position setter.
        /// </summary>
        [Delegator(nameof(Position))]
        public double X
        {
            get => Position.X;
            set => Position = new PointD(value, this.Y);
        }

        [Delegator(nameof(Position))]
        public double Y
        {
            get => Position.Y;
            set => Position = new PointD(this.X, value);
        }

        public double GroundLevel
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// GroundLevel times 1000, worked out on each read, e.g. 12.345 gives 12345.
        /// </summary>
        public double GroundLevelMM => GroundLevel * 1000;
        public IDictionary<OtherSoftwareType, long> XData { get; private set; }

        #region IMESSerializable Support

        /// <summary>
        /// Serialize writes layout 6 only, so raising this number needs a matching reader case in
        /// Deserialize.
        /// </summary>
        uint IMESSerializable.Version
        {
            get { return 6; }
        }

        /// <summary>
        /// Set only by the version 1 to 4 readers; Project copies these onto drain invert levels
        /// when loading project files older than version 3.
        /// </summary>
        public double ILLegacy { get; private set; }

        public bool IterateILLegacy { get; private set; }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // Order must match DeserializeVer6, which reads the version 5 fields and then the
            // display setting.
            writer.Write(Mark);
            writer.Write(X);
            writer.Write(Y);
            writer.Write(GroundLevel);
            writer.Write(DepthBelowInvert);
            writer.Write(Rotation);
            writer.Write(XData);
            writer.Write(NodeMarkDisplay);
        }

        private void DeserializeVer1(IMESDeserializer reader)
        {
            // In layout 1 the legacy invert level and iterate flag sit between Y and GroundLevel.
            Mark = reader.ReadString();
            X = reader.ReadDouble();
            Y = reader.ReadDouble();
            ILLegacy = reader.ReadDouble();
            IterateILLegacy = reader.ReadBoolean();
            GroundLevel = reader.ReadDouble();
        }

        private void DeserializeVer2(IMESDeserializer reader)
        {
            DeserializeVer1(reader);
            DepthBelowInvert = reader.ReadDouble();
        }

        private void DeserializeVer3(IMESDeserializer reader)
        {
            DeserializeVer2(reader);
            Rotation = reader.ReadDouble();
        }

        private void DeserializeVer4(IMESDeserializer reader)
        {
            DeserializeVer3(reader);
            XData = reader.ReadDictionary<OtherSoftwareType, long>();
        }

        private void DeserializeVer5(IMESDeserializer reader)
        {
            // Layout 5 drops the legacy invert fields, so this reads the version 4 field list
            // without them instead of calling DeserializeVer4.
            Mark = reader.ReadString();
            X = reader.ReadDouble();
            Y = reader.ReadDouble();
            GroundLevel = reader.ReadDouble();
            DepthBelowInvert = reader.ReadDouble();
            Rotation = reader.ReadDouble();
            XData = reader.ReadDictionary<OtherSoftwareType, long>();
        }

        private void DeserializeVer6(IMESDeserializer reader)
        {
            DeserializeVer5(reader);
            NodeMarkDisplay = reader.ReadObject<NodeMarkDisplaySetting>();
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Any other version, including 0 and anything above 6, throws NotImplementedException.
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                case 3:
                    DeserializeVer3(reader);
                    break;
                case 4:
                    DeserializeVer4(reader);
                    break;
                case 5:
                    DeserializeVer5(reader);
                    break;
                case 6:
                    DeserializeVer6(reader);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
        #endregion
    }
}
