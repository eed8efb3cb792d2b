/*
 * Holds the slope design settings: separate height, ratio and drain settings for the cut, fill and
 * slope-in directions, plus berm length, snap angle and maximum slope length. The constructor
 * loads defaults, and CreateSlopeProperties copies the values into a SlopeProperties object.
 * Serialize always writes the version 7 layout. Deserialize picks a reader by version: versions up
 * to 4 go through DeserializeVerLess4 and may subtract a legacy length from the berm, while
 * versions 5, 6 and 7 share the Deserializever5 layout.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Library;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities;
using System;
using VectorDraw;

namespace DALSARIO.EW3D.Data.Parameters.Design
{
    public class SlopeGeneration : ObservableObject, IMESSerializable, IDesignParameter
    {
        public SlopeGeneration()
        {
            LoadDefaults();
        }

        public SlopeDirectionProperties CutProperties
        {
            get;
            private set;
        }

        public SlopeDirectionProperties FillProperties
        {
            get;
            private set;
        }

        public SlopeDirectionProperties SlopeInProperties
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns a fixed value, and serialization neither writes nor reads it; MaxRayNumber below
        /// is the same.
        /// </summary>
        [Obsolete]
        public double RayInterval
        {
            get { return 5000; }
        }

        /// <summary>
        /// This is a plain auto-property, so unlike most members here it does not go through the
        /// base class Get and Set.
        /// </summary>
        public int MaxSlopeLength
        {
            get;
            set;
        }

        [Obsolete]
        public int MaxRayNumber
        {
            get { return 10; }
        }

        public double SlopeSnapAngle
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// This is always false. Serialize still writes it, so the stored layout keeps this boolean
        /// slot, and every reader skips it.
        /// </summary>
        public bool CentralizeJointInSlopes
        {
            get
            {
                return false;
            }

        }

        /// <summary>
        /// Set only when reading version 3 or 4 data; when it is true, Deserialize subtracts
        /// _SmallSlopeLegacy from BermLength.
        /// </summary>
        internal bool _IncludeSlopeInBermLengthLegacy { get; set; }
        
        public bool UseVDrainLegacy
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public double BermLength
        {
            get { return Get<double>(); }
            set { Set(value); }
        }


        internal double _SmallSlopeLegacy { get; set; }

        public SlopeProperties CreateSlopeProperties()
        {
            // Direction is fixed to Out. The cut, fill and slope-in heights and ratios are all
            // copied across in every case.
            var slopeProps = new SlopeProperties
            {
                SlopeOutCutDrain = CutProperties.SlopeDrain,
                SlopeOutFillDrain = FillProperties.SlopeDrain,
                SlopeInDrain = FillProperties.SlopeDrain,
                BermLength = BermLength,
                CutMaxHeight = CutProperties.MaxHeight,
                CutRatio = CutProperties.DefaultRatio,
                Direction = SlopeDirection.Out,
                FillMaxHeight = FillProperties.MaxHeight,
                FillRatio = FillProperties.DefaultRatio,
                SlopeInRatio = SlopeInProperties.DefaultRatio,
                SlopeInMaxHeight = SlopeInProperties.MaxHeight
            };

            return slopeProps;
        }

        public uint Version
        {
            get { return 7; }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(CutProperties);
            writer.Write(FillProperties);
            writer.Write(MaxSlopeLength);
            writer.Write(SlopeSnapAngle);
            writer.Write(BermLength);
            writer.Write(CentralizeJointInSlopes);
            writer.Write(SlopeInProperties);
            writer.Write(UseVDrainLegacy);
        }

        /// <summary>
        /// Reads the layout used before version 5, where each version appends one field: version 1
        /// ends after the small-slope length, version 2 adds a boolean that is skipped, version 3
        /// adds the berm-inclusion flag, and version 4 adds the slope-in settings. Versions 1 to 3
        /// keep the slope-in settings that LoadDefaults set.
        /// </summary>
        void DeserializeVerLess4(IMESDeserializer reader, uint version)
        {
            // Data of these versions carries no value for this flag, so it is set to true.
            UseVDrainLegacy = true;
            CutProperties = reader.ReadObject<SlopeDirectionProperties>();
            FillProperties = reader.ReadObject<SlopeDirectionProperties>();
            MaxSlopeLength = reader.ReadInt32();
            SlopeSnapAngle =  reader.ReadDouble();
            BermLength =reader.ReadDouble();
            _SmallSlopeLegacy = reader.ReadDouble();

            if (version == 1)
                return;

            reader.ReadBoolean();

            if (version == 2)
                return;

            _IncludeSlopeInBermLengthLegacy = reader.ReadBoolean();

            if (version == 3)
                return;

            SlopeInProperties = reader.ReadObject<SlopeDirectionProperties>();
        }


        /// <summary>
        /// Matches the order Serialize writes; the boolean skipped after BermLength is the
        /// CentralizeJointInSlopes slot.
        /// </summary>
        void Deserializever5(IMESDeserializer reader)
        {
            CutProperties = reader.ReadObject<SlopeDirectionProperties>();
            FillProperties = reader.ReadObject<SlopeDirectionProperties>();
            MaxSlopeLength = reader.ReadInt32();
            SlopeSnapAngle = reader.ReadDouble();
            BermLength = reader.ReadDouble(); ;
            reader.ReadBoolean();
            SlopeInProperties = reader.ReadObject<SlopeDirectionProperties>();
            UseVDrainLegacy = reader.ReadBoolean();

        }

        void DeserializeVer6(IMESDeserializer reader)
        {
            Deserializever5(reader);
            // Version 6 data has one more boolean after the version 5 fields. It is read and
            // discarded so the reader ends in the right place.
            reader.ReadBoolean();
        }

        void DeserializeVer7(IMESDeserializer reader)
        {
            Deserializever5(reader);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            if (version <=4 )
            {
                DeserializeVerLess4(reader,version);

                // For example, version 4 data with the flag set, BermLength 1500 and a small-slope
                // length of 300 ends with BermLength 1200.
                if (_IncludeSlopeInBermLengthLegacy)
                {
                    BermLength -= _SmallSlopeLegacy;
                }

                return;
            }

            if (version == 5)
            {
                Deserializever5(reader);
                return;
            }

            if (version == 6)
            {
                DeserializeVer6(reader);
                return;
            }

            // Version 7 and any higher number read the version 5 layout.
            DeserializeVer7(reader);
        }

        /// <summary>
        /// Replaces all three direction objects with new ones: heights of 4570 each, a cut ratio of
        /// 1.5, and fill and slope-in ratios of 2.
        /// </summary>
        public void LoadDefaults()
        {
            CutProperties = new SlopeDirectionProperties()
            {
                MaxHeight = 4570,
                DefaultRatio = 1.5
            };

            FillProperties = new SlopeDirectionProperties()
            {
                MaxHeight = 4570,
                DefaultRatio = 2
            };

            SlopeInProperties = new SlopeDirectionProperties()
            {
                MaxHeight = 4570,
                DefaultRatio = 2
            };

            MaxSlopeLength = 100;
            SlopeSnapAngle = 45d;
            BermLength = 1500;
            UseVDrainLegacy = false;
        }

    }
}
