/*
 * Holds slope settings as observable properties (direction, cut, fill and slope-in ratios, their
 * maximum heights, berm length and three drain objects) and stores them in a versioned binary
 * layout. Serialize writes the fields in a fixed order, writing each drain as its runtime type
 * name followed by its own data. Deserialize picks a reader by version and fills fields that an
 * older layout lacks from related ones. CreateClone uses the same write-then-read round trip to
 * make a copy.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Entities
{
    public class SlopeProperties : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// SlopeDrainSerialization calls GetType on every drain, so a null drain would throw;
        /// starting all three as NoneDrain avoids that.
        /// </summary>
        public SlopeProperties()
        {
            SlopeOutCutDrain = new NoneDrain();
            SlopeOutFillDrain = new NoneDrain();
            SlopeInDrain = new NoneDrain();
        }

        public SlopeDirection Direction
        {
            get { return Get<SlopeDirection>("Direction"); }
            set { Set(value, "Direction"); }
        }

        public double CutRatio
        {
            get { return Get<double>("CutRatio"); }
            set { Set(value, "CutRatio"); }
        }

        public double FillRatio
        {
            get { return Get<double>("FillRatio"); }
            set { Set(value, "FillRatio"); }
        }

        public double SlopeInRatio
        {
            get { return Get<double>("SlopeInRatio"); }
            set { Set(value, "SlopeInRatio"); }
        }

        public double CutMaxHeight
        {
            get { return Get<double>("CutMaxHeight"); }
            set { Set(value, "CutMaxHeight"); }
        }

        public double FillMaxHeight
        {
            get { return Get<double>("FillMaxHeight"); }
            set { Set(value, "FillMaxHeight"); }
        }

        public double SlopeInMaxHeight
        {
            get { return Get<double>("SlopeInMaxHeight"); }
            set { Set(value, "SlopeInMaxHeight"); }
        }

        public double BermLength
        {
            get { return Get<double>("BermLength"); }
            set { Set(value, "BermLength"); }
        }

        public SlopeDrainBase SlopeOutCutDrain
        {
            get { return Get<SlopeDrainBase>("SlopeOutCutDrain"); }
            set { Set(value, "SlopeOutCutDrain"); }
        }

        public SlopeDrainBase SlopeOutFillDrain
        {
            get { return Get<SlopeDrainBase>("SlopeOutFillDrain"); }
            set { Set(value, "SlopeOutFillDrain"); }
        }

        public SlopeDrainBase SlopeInDrain
        {
            get { return Get<SlopeDrainBase>("SlopeInDrain"); }
            set { Set(value, "SlopeInDrain"); }
        }

        /// <summary>
        /// Shared instance with no direction, zero cut and fill ratios and NoneDrain drains;
        /// heights, berm length and slope-in ratio are not set.
        /// </summary>
        public static readonly SlopeProperties None = new SlopeProperties()
        {
            Direction = SlopeDirection.None,
            CutRatio = 0,
            FillRatio = 0,
            SlopeOutCutDrain = new NoneDrain(),
            SlopeOutFillDrain = new NoneDrain(),
            SlopeInDrain = new NoneDrain()
        };
        
        /// <summary>
        /// Deserialize reads versions 1 to 3 with the legacy reader, and reads any higher number,
        /// including numbers above 4, with the version 4 layout.
        /// </summary>
        public uint Version => 4;

        /// <summary>
        /// The copy's drains are built anew by SlopeDrainDeserialization, so it gets its own drain
        /// objects rather than sharing this instance's.
        /// </summary>
        public SlopeProperties CreateClone()
        {
            var ser = new CompactSerializer();
            var dat = ser.Write(this);
            return ser.Read<SlopeProperties>(dat);
        }

        /// <summary>
        /// This order must match DeserializeVer4 field for field; reordering or inserting fields
        /// without a new version breaks reading of stored data.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write((int)Direction);
            writer.Write(CutRatio);
            writer.Write(FillRatio);

            writer.Write(CutMaxHeight);
            writer.Write(FillMaxHeight);
            writer.Write(BermLength);
            writer.Write(SlopeInRatio);
            writer.Write(SlopeInMaxHeight);
            SlopeDrainSerialization(writer, SlopeOutCutDrain);
            SlopeDrainSerialization(writer, SlopeOutFillDrain);
            SlopeDrainSerialization(writer, SlopeInDrain);
        }

        private static void SlopeDrainSerialization(IMESSerializer writer, SlopeDrainBase slopeDrain)
        {
            // Type.ToString gives the namespace-qualified name, which the reader matches by
            // substring to choose the drain class.
            writer.Write(slopeDrain.GetType().ToString());
            slopeDrain.SerializeNative(writer);
        }

        private static SlopeDrainBase SlopeDrainDeserialization(IMESDeserializer reader)
        {
            var drainType = reader.ReadString();
            SlopeDrainBase slopeDrain;
            if (drainType.Contains("NoneDrain"))
            {
                slopeDrain = new NoneDrain();
                slopeDrain.DeserializeNative(reader);
            }
            else if (drainType.Contains("VSlopeDrain"))
            {
                slopeDrain = new VSlopeDrain();
                slopeDrain.DeserializeNative(reader);
            }
            else
            {
                // An unrecognised name falls back to NoneDrain and reads none of that drain's data
                // from the stream.
                slopeDrain = new NoneDrain();
            }

            return slopeDrain;
        }

        /// <summary>
        /// Handles versions 1 to 3 and returns where each older layout ended: version 1 holds the
        /// direction and two ratios, version 2 adds heights, berm length and one drain flag, and
        /// version 3 adds the slope-in ratio and height.
        /// </summary>
        private void DeserializeVerLessThan3(IMESDeserializer reader, uint version)
        {
            var dir = reader.ReadInt32();
            // Values outside 0 to 2 become SlopeDirection.None instead of an undefined enum value;
            // for example, a stored 7 or -1 gives None.
            Direction = dir < 0 || dir > 2 ? SlopeDirection.None : (SlopeDirection)dir;
            CutRatio = reader.ReadDouble();
            FillRatio = reader.ReadDouble();
            // These layouts lack a slope-in ratio, so the fill ratio is copied; version 3 data
            // overwrites it below.
            SlopeInRatio = FillRatio;
            
            if (version == 1)
            {
                return;
            }

            CutMaxHeight = reader.ReadDouble();
            FillMaxHeight = reader.ReadDouble();
            BermLength = reader.ReadDouble();
            // Versions 2 and 3 store one double instead of drain objects: 0 gives NoneDrain for
            // all three drains, and any other value, such as 1.0, gives VSlopeDrain for all three.
            if (reader.ReadDouble() == 0)
            {
                SlopeOutCutDrain = new NoneDrain();
                SlopeOutFillDrain = new NoneDrain();
                SlopeInDrain = new NoneDrain();
            }
            else
            {
                SlopeOutCutDrain = new VSlopeDrain();
                SlopeOutFillDrain = new VSlopeDrain();
                SlopeInDrain = new VSlopeDrain();
            }

            // Slope-in height likewise defaults to the fill height until version 3 data replaces
            // it.
            SlopeInMaxHeight = FillMaxHeight;

            if (version == 2)
            {
                return;
            }

            SlopeInRatio = reader.ReadDouble();
            SlopeInMaxHeight = reader.ReadDouble();
        }

        private void DeserializeVer4(IMESDeserializer reader)
        {
            var dir = reader.ReadInt32();
            Direction = dir < 0 || dir > 2 ? SlopeDirection.None : (SlopeDirection)dir;
            CutRatio = reader.ReadDouble();
            FillRatio = reader.ReadDouble();

            CutMaxHeight = reader.ReadDouble();
            FillMaxHeight = reader.ReadDouble();
            BermLength = reader.ReadDouble();
            SlopeInRatio = reader.ReadDouble();
            SlopeInMaxHeight = reader.ReadDouble();
            // Drains are read in the order Serialize wrote them: out-cut, out-fill, then in.
            SlopeOutCutDrain = SlopeDrainDeserialization(reader);
            SlopeOutFillDrain = SlopeDrainDeserialization(reader);
            SlopeInDrain = SlopeDrainDeserialization(reader);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            if (version <= 3)
            {
                DeserializeVerLessThan3(reader, version);
                return;
            }

            DeserializeVer4(reader);
        }
    }
}
