using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth.Parameters
{
    /// <summary>
    /// Holds one instance of each of the five drain shapes and records which one is currently
    /// selected through SelectedDrain. The five instances are created in the constructor, and only
    /// the class itself sets them. Serialization writes the five drains, then the selection.
    /// Deserialization fills the existing drain objects and reads the selection back as a separate
    /// object.
    /// </summary>
    public class Drains : ObservableObject, IMESSerializable
    {
        public BlockDrain Block { get; private set; }
        public BoxDrain Box { get; private set; }
        public HalfRoundDrain HalfRound { get; private set; }
        public TrapezoidDrain Trapezoid { get; private set; }
        public VShapeDrain VShape { get; private set; }

        /// <summary>
        /// The selection starts as the HalfRound instance.
        /// </summary>
        public Drains()
        {
            Block = new BlockDrain(); RaisePropertyChanged(nameof(Block));
            Box = new BoxDrain(); RaisePropertyChanged(nameof(Box));
            HalfRound = new HalfRoundDrain(); RaisePropertyChanged(nameof(HalfRound));
            Trapezoid = new TrapezoidDrain(); RaisePropertyChanged(nameof(Trapezoid));
            VShape = new VShapeDrain(); RaisePropertyChanged(nameof(VShape));
            SelectedDrain = HalfRound;
        }

        /// <summary>
        /// The setter accepts any IDrainDimension, not only one of the five instances held here.
        /// </summary>
        public IDrainDimension SelectedDrain
        {
            get { return Get<IDrainDimension>(); }
            set { Set(value); }
        }

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// The order Block, Box, HalfRound, Trapezoid, VShape, then selection must match
        /// Deserialize exactly.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Block);
            writer.Write(Box);
            writer.Write(HalfRound);
            writer.Write(Trapezoid);
            writer.Write(VShape);
            writer.Write(SelectedDrain);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Each drain is read into the object that already exists, so references taken from the
            // Block through VShape properties stay valid.
            reader.ReadObject(Block);
            reader.ReadObject(Box);
            reader.ReadObject(HalfRound);
            reader.ReadObject(Trapezoid);
            reader.ReadObject(VShape);
            // The selection is assigned only after the five drains have been filled.
            SelectedDrain = reader.ReadObject<IDrainDimension>();
        }
    }
}
