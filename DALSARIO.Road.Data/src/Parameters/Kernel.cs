namespace DALSARIO.Road.Data.Parameters
{
    using Library.Mvvm;
    using Library.Serialization;

    /// <summary>
    /// Represents parameters used to control how the Kernel is to be processed.
    /// </summary>
    public class Kernel : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// These defaults survive for any field that an older saved version lacks.
        /// </summary>
        public Kernel()
        {
            PatchGapWithFillsideVerge = false;
            DrainInterval = 2;
            UseNetTopologySuite = false;
            AddManualConnectingPoint = false;
        }

        /// <summary>
        /// If true then insert a volume with volume.CutCoverMethod = 0 between the fillside and the verge
        /// </summary>
        public bool PatchGapWithFillsideVerge
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// If true then use NetTopologySuite
        /// </summary>
        public bool UseNetTopologySuite
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Whether or not to add a manual connect point to the center of the junction graphs created by ST
        /// </summary>
        public bool AddManualConnectingPoint
        {
            get { return Get<bool>(); }
            set {Set(value);}
        }

        /// <summary>
        /// Gets or sets DrainInterval in metres
        /// </summary>
        public double DrainInterval
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        #region IMESSerializable Members

        /// <summary>
        /// Each version appended one field. Bump this whenever a new field is appended to
        /// Serialize.
        /// </summary>
        public uint Version { get { return 3; } }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Fields are read in write order. Version 1 stops after DrainInterval and version 2
            // after UseNetTopologySuite. For example, a version 2 file leaves
            // AddManualConnectingPoint false.
            PatchGapWithFillsideVerge = reader.ReadBoolean();
            DrainInterval = reader.ReadDouble();

            if (version == 1)
            {
                return;
            }

            UseNetTopologySuite = reader.ReadBoolean();
            if (version == 2)
            {
                return;
            }

            AddManualConnectingPoint = reader.ReadBoolean();
        }

        public void Serialize(IMESSerializer writer)
        {
            // Always writes every field. A new field goes at the end, with a matching version
            // guard in Deserialize.
            writer.Write(PatchGapWithFillsideVerge);
            writer.Write(DrainInterval);
            writer.Write(UseNetTopologySuite);
            writer.Write(AddManualConnectingPoint);
        }
        #endregion
    }
}
