namespace DALSARIO.Parameters.Road.Drain
{
    #region

    using System;
    using System.IO;

    using DALSARIO.Utilities;
    using DALSARIO.Utilities.Interface;

    #endregion

    /// <summary>
    ///     The drain types class.
    /// </summary>
    public class DrainTypes : IParameter<DrainTypes>, IMESSerialize, IMESCopy<DrainTypes>
    {
        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="DrainTypes" /> class.
        /// </summary>
        public DrainTypes()
        {
            // Every child must be created before LoadDefaults runs, because LoadDefaults calls
            // into each child and would fail on a null one.
            this.HalfRound = new HalfRoundDrainDimension();
            this.Box = new BoxDrainDimension();
            this.VShape = new VShapeDrainDimension();
            this.Block = new BlockDrainDimension();
            this.Trapezoid = new TrapezoidDrainDimension();

            // The child constructors already load their own defaults, so this call repeats that
            // work.
            LoadDefaults();
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets the Box Dimension.
        /// </summary>
        public BoxDrainDimension Box { get; set; }

        /// <summary>
        ///     Gets or sets the HalfRound drain dimension.
        /// </summary>
        public HalfRoundDrainDimension HalfRound { get; set; }

        /// <summary>
        ///     Gets or sets the Block drain dimension.
        /// </summary>
        public BlockDrainDimension Block { get; set; }

        /// <summary>
        ///     Gets or sets the triangle drain dimension.
        /// </summary>
        public VShapeDrainDimension VShape { get; set; }

        /// <summary>
        ///     Gets or sets the Trapezoid drain dimension.
        /// </summary>
        public TrapezoidDrainDimension Trapezoid { get; set; }

        #endregion

        #region Methods

        public void LoadDefaults()
        {
            this.HalfRound.LoadDefaults();
            this.Box.LoadDefaults();
            this.VShape.LoadDefaults();
            this.Block.LoadDefaults();
            this.Trapezoid.LoadDefaults();
        }

        /// <summary>
        ///     Gets the drain dimension of a type.
        /// </summary>
        /// <param name="type">The drain type.</param>
        /// <returns>The drain dimension of the drain type.</returns>
        public IDrainDimension GetDimension(DrainType type)
        {
            // Each enum value maps to one child instance. The live object is returned, so edits
            // through it change these settings.
            switch (type)
            {
                case DrainType.Block:
                    return this.Block;
                case DrainType.Box:
                    return this.Box;
                case DrainType.HalfRound:
                    return this.HalfRound;
                case DrainType.Trapezoid:
                    return this.Trapezoid;
                case DrainType.VShape:
                    return this.VShape;
                // A value cast from an integer outside the enum lands here instead of returning
                // null.
                default:
                    throw new ArgumentException("Unknown drain type: " + type);
            }
        }

        #endregion

        #region IParameter<DrainTypes> Members

        /// <summary>
        /// Children are written in the order HalfRound, Box, VShape, Block, Trapezoid.
        /// DeserializeVer1 reads them back in the same order, and each child adds its own version
        /// number.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            var version = 1;
            writer.Write(version);
            this.HalfRound.Serialize(writer);
            this.Box.Serialize(writer);
            this.VShape.Serialize(writer);
            this.Block.Serialize(writer);
            this.Trapezoid.Serialize(writer);
        }

        /// <summary>
        ///     Deserialize the information from the stream
        /// </summary>
        /// <param name="reader">An input binary stream.</param>
        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            if (version == 1)
            {
                DeserializeVer1(reader);
                return;
            }

            throw new Exception("Invalid Version : DALSARIO.Parameters.Road.DrainTypes.Deserialize");
        }

        /// <summary>
        /// Reading in any other order than Serialize wrote would feed one shape's integers to
        /// another. Each child's version check would then usually throw.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            this.HalfRound.Deserialize(reader);
            this.Box.Deserialize(reader);
            this.VShape.Deserialize(reader);
            this.Block.Deserialize(reader);
            this.Trapezoid.Deserialize(reader);
        }

        #endregion

        #region Copy

        public void CopyTo(DrainTypes target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(DrainTypes source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }
}
