/*
 * Represents one network node: a marked point with a ground level in metres, a depth below invert,
 * per-software ids in XData and mark display settings. X and Y are read and written through
 * Position. The node is stored at layout version 5, and Deserialize branches on the stored version
 * so that older layouts still load.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Networks.Data;

namespace DALSARIO.SewNet.Data.Entities
{
    public class Node : ObservableObject, IMESSerializable, INode, IMarkedEntity, IExData,IPointEntity
    {
        public Node ()
        {
            XData = new Dictionary<OtherSoftwareType, long>();
            NodeMarkDisplay = new NodeMarkDisplaySetting();
        }

        /// <summary>
        /// XData and NodeMarkDisplay are assigned by reference, so the copy and the source share
        /// one dictionary and one settings object.
        /// </summary>
        public Node (Node copyFrom)
        {
            Mark = copyFrom.Mark;
            Position = copyFrom.Position;
            GroundLevel = copyFrom.GroundLevel;
            XData = copyFrom.XData;
            NodeMarkDisplay = copyFrom.NodeMarkDisplay;
            DepthBelowInvert = copyFrom.DepthBelowInvert;
        }

        public NodeMarkDisplaySetting NodeMarkDisplay { get => Get<NodeMarkDisplaySetting>(); set => Set(value); }

        public string Mark { get => Get<string>(); set => Set(value); }
        public PointD Position { get => Get<PointD>(); set => Set(value); }


        public override string ToString ()
        {
            return Mark.ToString();
 
        }

        /// <summary>
        /// Setting X builds a new PointD from the new value and the current Y, so Position is
        /// replaced as a whole rather than changed in place. Y below does the same with the current
        /// X.
        /// </summary>
        [Delegator(nameof(Position))]
        public double X { get => Position.X; set => Position = new PointD(value, Y); }

        public double Rotation { get => Get<double>(); set => Set(value); }

        [Delegator(nameof(Position))]
        public double Y { get => Position.Y; set => Position = new PointD(X, value); }

        /// <summary>
        /// Return as unit of m
        /// </summary>
        public double GroundLevel { get => Get<double>(); set => Set(value); }
        /// <summary>
        /// Converts metres to millimetres, e.g. a GroundLevel of 12.5 gives 12500.
        /// </summary>
        public double GroundLevelMM => GroundLevel * 1000;

        public double DepthBelowInvert { get => Get<double>(); set => Set(value); }

        uint IMESSerializable.Version => 5;

        public IDictionary<OtherSoftwareType, long> XData { get; private set; }


        /// <summary>
        /// Writes the version 5 layout, and the default branch of Deserialize reads the fields back
        /// in exactly this order.
        /// </summary>
        void IMESSerializable.Serialize (IMESSerializer writer)
        {
            writer.Write(Mark);
            writer.Write(X);
            writer.Write(Y);
            writer.Write(GroundLevel);
            writer.Write(XData);
            writer.Write(NodeMarkDisplay);
            writer.Write(DepthBelowInvert);
        }

        /// <summary>
        /// These are set only when reading layouts 0 to 2 and are never written by Serialize, so
        /// they do not survive a save.
        /// </summary>
        public double ILLegacy {  get; private set; }
        public bool IterateILLegacy {  get; private set; }

        void IMESSerializable.Deserialize (IMESDeserializer reader, uint version)
        {
            switch (version)
            {
                case 0:
                case 1:
                case 2:
                    Mark = reader.ReadString();
                    // C# evaluates arguments left to right, so the first double read becomes X and
                    // the second becomes Y, matching the order that Serialize writes them.
                    Position = new PointD(reader.ReadDouble(), reader.ReadDouble());
                    GroundLevel = reader.ReadDouble();
                    ILLegacy = reader.ReadDouble();
                    IterateILLegacy = reader.ReadBoolean();

                    // A version 1 layout ends after the legacy flag with no XData, so XData keeps
                    // its prior value. Versions 0 and 2 go on to read it.
                    if (version == 1)
                        break;

                    XData = reader.ReadDictionary<OtherSoftwareType, long>();
                    break;
                default:
                    Mark = reader.ReadString();
                    Position = new PointD(reader.ReadDouble(), reader.ReadDouble());
                    GroundLevel =  reader.ReadDouble();
                    XData = reader.ReadDictionary<OtherSoftwareType, long>();
                    // Each later version appends one field: version 3 stops after XData, version 4
                    // adds NodeMarkDisplay, and version 5 and above add DepthBelowInvert.
                    if (version == 3)
                        break;

                    NodeMarkDisplay = reader.ReadObject<NodeMarkDisplaySetting>();

                    if (version == 4)
                        break;

                    DepthBelowInvert = reader.ReadDouble();

                    break;
            }
        }
    }
}
