namespace DALSARIO.Road.Data.Parameters
{
    using DALSARIO.Library.Mvvm;
    using DALSARIO.Library.Serialization;


    /// <summary>
    /// Represents general parameters for the Road Design module, in particular the kernel
    /// </summary>
    public class RoadGeneralParams : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// These defaults remain for fields absent from older saves. A version 3 file keeps
        /// FollowEWPixel true and PixelSize 2.0.
        /// </summary>
        public RoadGeneralParams()
        {
            ChainageInterval = 25;
            AlignmentLabelFormat = AlignmentLabelFormat.Chainage;
            MinPointSpacing = 1;
            JunctionChainageInterval = 2;
            ShowChainageZero = false;
            StartChainageZero = false;
            FollowEWPixel = true;
            PixelSize = 2.0;
        }


        /// <summary>
        /// Gets or sets ChainageInterval in metres
        /// </summary>
        public double ChainageInterval
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets PixelSize
        /// </summary>
        public double PixelSize
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets ShowChainageZero (if true then the first chainage label appears at (0.0) instead of start chainage)
        /// </summary>
        public bool ShowChainageZero
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets StartChainageZero
        /// </summary>
        public bool StartChainageZero
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets whether the model should follow the DTM cells
        /// </summary>
        public bool FollowEWPixel
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the method used for labelling the alignments
        /// </summary>
        public AlignmentLabelFormat AlignmentLabelFormat
        {
            get { return Get<AlignmentLabelFormat>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets minimum point spacing between equal points of surface projection, Cell x Cell minimum spacing
        /// </summary>
        public double MinPointSpacing
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets junction chainage interval
        /// </summary>
        public double JunctionChainageInterval
        {
            get { return Get<double>(); }
            set { Set(value); }
        }


        /// <summary>
        /// Version 4 added FollowEWPixel and PixelSize together. Versions 2 and 3 each added one
        /// boolean.
        /// </summary>
        uint IMESSerializable.Version => 4;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // The write order must match Deserialize exactly. New fields go at the end with a
            // version bump.
            writer.Write(ChainageInterval);
            writer.Write(AlignmentLabelFormat);
            writer.Write(MinPointSpacing);
            writer.Write(JunctionChainageInterval);
            writer.Write(ShowChainageZero);
            writer.Write(StartChainageZero);
            writer.Write(FollowEWPixel);
            writer.Write(PixelSize);

        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // The first four fields exist in every version. Later fields are read only if the
            // saved version reached them.
            ChainageInterval = reader.ReadDouble();
            AlignmentLabelFormat = reader.ReadEnum<AlignmentLabelFormat>();
            MinPointSpacing = reader.ReadDouble();
            JunctionChainageInterval = reader.ReadDouble();

            // Exact version checks: a version above 4 falls through and reads every field.
            if(version == 1)
            {
                return;
            }
            ShowChainageZero = reader.ReadBoolean();
            if(version == 2)
            {
                return;
            }
            StartChainageZero = reader.ReadBoolean();
            if(version == 3)
            {
                return;
            }
            FollowEWPixel = reader.ReadBoolean();
            PixelSize = reader.ReadDouble();
        }

    }
}
