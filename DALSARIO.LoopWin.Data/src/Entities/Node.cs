/*
 * Holds one network node's observable data: its mark, plan position, ground and tank water levels,
 * hydrant and fixed-head flags, head, water demand inputs and factors, and ids kept for other
 * software. Most properties are stored through the base class's Get/Set, while X and Y read and
 * write through Position. Serialize writes the fields in a fixed order for version 8. Deserialize
 * picks a reader by the stored version, and each newer reader first runs the one before it and
 * then reads the fields its version appended.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.LoopWin.Data.WaterDemand;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Networks.Data;
using DALSARIO.Utilities.Extension;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.LoopWin.Data.Entities
{
	public class Node : ObservableObject, INode
    {
        /// <summary>
        /// Levels, head, flags and Rotation keep their default values. Deserialization fills the
        /// WaterDemandInputs collection created here in place rather than replacing it, because
        /// that property has no setter.
        /// </summary>
        public Node()
        {
	        WaterDemandInputs = new ObservableCollectionEx<WaterDemandInput>();
	        RaisePropertyChanged(nameof(WaterDemandInputs));
	        PeakFactor = 2.5;
	        FireFactor = 1;
            XData = new Dictionary<OtherSoftwareType, long>();
            NodeMarkDisplay = new NodeMarkDisplaySetting();
            HydrantFlow = 22.7;
        }

        /// <summary>
        /// Copies field by field from any INode. WaterDemandInputs, XData and NodeMarkDisplay are
        /// assigned by reference, so the new node shares those instances with the source. Rotation,
        /// DepthBelowInvert and ILLegacy keep their defaults.
        /// </summary>
        public Node(INode copyFrom)
        {
            Mark = copyFrom.Mark;
            Position = copyFrom.Position;
            GroundLevel = copyFrom.GroundLevel;
            TankWaterLevel = copyFrom.TankWaterLevel;
            IsHydrant = copyFrom.IsHydrant;
            IsFixHead = copyFrom.IsFixHead;
            NodeHead = copyFrom.NodeHead;
            WaterDemandInputs = copyFrom.WaterDemandInputs;
            WaterDemand = copyFrom.WaterDemand;
            PeakFactor = copyFrom.PeakFactor;
            FireFactor = copyFrom.FireFactor;
            XData = copyFrom.XData;
            NodeMarkDisplay = copyFrom.NodeMarkDisplay;
            HydrantFlow = copyFrom.HydrantFlow;
            IsManual = copyFrom.IsManual;
        }

        public NodeMarkDisplaySetting NodeMarkDisplay { get => Get<NodeMarkDisplaySetting>(); set => Set(value); }

        public override string ToString() => Mark;

        public double HydrantFlow { get => Get<double>(); set => Set(value); }

        public string Mark { get => Get<string>(); set => Set(value); }
        public double Rotation { get => Get<double>(); set => Set(value); }

        public double PeakFactor { get => Get<double>(); set => Set(value); }

        public double FireFactor { get => Get<double>(); set => Set(value); }

        public PointD Position { get => Get<PointD>(); set => Set(value); }

        /// <summary>
        /// Setting X builds a new PointD with the current Y and assigns it to Position, so the
        /// change goes through Position's setter. Y works the same way with the current X.
        /// </summary>
        [Delegator(nameof(Position))]
        public double X { get => Position.X; set => Position = new PointD(value, Y); }

        [Delegator(nameof(Position))]
        public double Y { get => Position.Y; set => Position = new PointD(X, value); }

        public double GroundLevel { get => Get<double>(); set => Set(value); }

        /// <summary>
        /// Scales GroundLevel by 1000 on each read, so 12.5 gives 12500.
        /// </summary>
        public double GroundLevelMM => GroundLevel * 1000;

        /// <summary>
        /// Unlike most properties here this is a plain auto-property, not stored through Get/Set,
        /// and it is neither copied nor serialized.
        /// </summary>
        public double DepthBelowInvert { get; set; }

        public double TankWaterLevel { get => Get<double>(); set => Set(value); }

        public bool IsHydrant { get => Get<bool>(); set => Set(value); }

        public bool IsFixHead { get => Get<bool>(); set => Set(value); }

        public double NodeHead { get => Get<double>(); set => Set(value); }

        public ObservableCollectionEx<WaterDemandInput> WaterDemandInputs { get; }

        public double WaterDemand { get => Get<double>(); set => Set(value); }

		/// <summary>
		/// A fixed-head node supplies at its ground level, and any other node adds its tank water
		/// level. For example, ground 100 and tank 5 give 105.
		/// </summary>
		public double HigherSupplyLevel 
        {
	        get
	        {
                if (IsFixHead) return GroundLevel;
                else return GroundLevel + TankWaterLevel;
	        }
        }

        public IDictionary<OtherSoftwareType, long> XData { get; private set; }

        public bool IsManual { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// Deserialize picks its reader by the version stored with the data. A change to the field
        /// order or count in Serialize therefore needs a new number here and a matching reader.
        /// </summary>
        uint IMESSerializable.Version => 8;

        /// <summary>
        /// This order is the version-8 layout that DeserializeVer8 reads back. ILLegacy, Rotation
        /// and DepthBelowInvert are not written.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Mark);
            writer.Write(X);
            writer.Write(Y);
            writer.Write(GroundLevel);
            writer.Write(TankWaterLevel);
            writer.Write(IsHydrant);
            writer.Write(IsFixHead);
            writer.Write(NodeHead);
            writer.Write(WaterDemandInputs.ToList());
            writer.Write(WaterDemand);
            writer.Write(PeakFactor);
            writer.Write(FireFactor);
            writer.Write(XData);
            writer.Write(NodeMarkDisplay);
            writer.Write(HydrantFlow);
            writer.Write(IsManual);
        }

        /// <summary>
        /// Each reader calls the reader of the previous version first, so fields are consumed in
        /// the order Serialize wrote them, with each version's additions at the end.
        /// </summary>
        private void DeserializeVer8(IMESDeserializer reader)
        {
            DeserializeVer7(reader);
            IsManual = reader.ReadBoolean();
        }

        private void DeserializeVer7(IMESDeserializer reader)
        {
            DeserializeVer6(reader);
            HydrantFlow = reader.ReadDouble();
        }

        private void DeserializeVer6(IMESDeserializer reader)
        {
            DeserializeVer5(reader);
            NodeMarkDisplay = reader.ReadObject<NodeMarkDisplaySetting>();
        }
        
        /// <summary>
        /// The version-5 layout matches the version-4 layout without the extra value that followed
        /// GroundLevel. WaterDemandInputs is filled in place.
        /// </summary>
        private void DeserializeVer5(IMESDeserializer reader)
        {
            Mark = reader.ReadString();
            X = reader.ReadDouble();
            Y = reader.ReadDouble();
            GroundLevel = reader.ReadDouble();
            TankWaterLevel = reader.ReadDouble();
            IsHydrant = reader.ReadBoolean();
            IsFixHead = reader.ReadBoolean();
            NodeHead = reader.ReadDouble();
            reader.ReadListIntoCollection(WaterDemandInputs);
            WaterDemand = reader.ReadDouble();
            PeakFactor = reader.ReadDouble();
            FireFactor = reader.ReadDouble();
            XData = reader.ReadDictionary<OtherSoftwareType, long>();
        }

        /// <summary>
        /// Only data of version 4 or lower sets this, from the value stored between GroundLevel and
        /// TankWaterLevel; otherwise it stays 0.
        /// </summary>
        public double ILLegacy { get; private set; }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Versions up to 4 share one layout that stops at different points. Versions 1 and 2
            // stop after WaterDemand, version 3 stops after FireFactor, and version 4 adds XData.
            // Fields that are not read keep their current values. A version above 8 matches no
            // branch and reads nothing.
            if (version <= 4)
            {
                Mark = reader.ReadString();
                X = reader.ReadDouble();
                Y = reader.ReadDouble();
                GroundLevel = reader.ReadDouble();
                ILLegacy = reader.ReadDouble();
                TankWaterLevel = reader.ReadDouble();
                IsHydrant = reader.ReadBoolean();
                IsFixHead = reader.ReadBoolean();
                NodeHead = reader.ReadDouble();
                reader.ReadListIntoCollection(WaterDemandInputs);
                WaterDemand = reader.ReadDouble();
                // Version-1 data stores demand with the opposite sign, so it is negated; a stored
                // -3 becomes 3.
                if (version == 1) WaterDemand = -WaterDemand;
                if (version <= 2) return;
                PeakFactor = reader.ReadDouble();
                FireFactor = reader.ReadDouble();
                if (version <= 3) return;
                XData = reader.ReadDictionary<OtherSoftwareType, long>();
            }
            else if (version == 5)
            {
                DeserializeVer5(reader);
            }
            else if (version == 6)
            {
                DeserializeVer6(reader);
            }
            else if (version == 7)
            {
                DeserializeVer7(reader);
            }
            else if (version == 8)
            {
                DeserializeVer8(reader);
            }
        }
	}
}
