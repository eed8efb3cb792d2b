/*
 * Holds a slope start height choice together with a relative and an absolute height pair, each a
 * WallHeightInfo. ToString describes the chosen mode using the midpoint of the matching pair.
 * Deserialization accepts two stream layouts.
 */
using System;
using DALSARIO.EW3D.EWData;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Entities
{
    public class WallHeight : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Defaults to UseNeigbor with both pairs at zero levels.
        /// </summary>
        public WallHeight() : this(SlopeStartHeightConfig.UseNeigbor, new WallHeightInfo(), new WallHeightInfo()) { }

        public WallHeight(SlopeStartHeightConfig slopeStartConfig, WallHeightInfo relHeight, WallHeightInfo absHeight)
        {
            SlopeStartConfig = slopeStartConfig;
            RelativeHeight = relHeight;
            AbsHeight = absHeight;
        }

        public WallHeightInfo AbsHeight { get { return Get<WallHeightInfo>(); } set { Set(value); } }
        public WallHeightInfo RelativeHeight { get { return Get<WallHeightInfo>(); } set { Set(value); } }
        public SlopeStartHeightConfig SlopeStartConfig { get { return Get<SlopeStartHeightConfig>(); } set { Set(value); } }

        public override string ToString()
        {
            if (SlopeStartConfig == SlopeStartHeightConfig.UseNeigbor)
            {
                return "Use Neigboring Height";
            }
            if (SlopeStartConfig == SlopeStartHeightConfig.UseRelativeHeight)
            {
                // ZLevel(0.5) is the mean of the two levels; for example, levels 2 and 4 give
                // "Average 3 m". Any config other than the two checked values falls through to the
                // absolute text.
                return $"Relative: Average {RelativeHeight.ZLevel(0.5)} m";
            }
            return $"Absolute:Average {AbsHeight.ZLevel(0.5)} m";
        }

        #region IMESSerializable Members
        public uint Version { get { return 2; }
        }

        /// <summary>
        /// Version 1 stored no config, so it is set to UseNeigbor; the trailing boolean is read
        /// only to move past it and is discarded.
        /// </summary>
        void DeserializeVer1(IMESDeserializer reader, uint version)
        {
            SlopeStartConfig = SlopeStartHeightConfig.UseNeigbor;
            RelativeHeight = reader.ReadObject<WallHeightInfo>();
            AbsHeight = reader.ReadObject<WallHeightInfo>();
            reader.ReadBoolean();
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            if (version == 1)
            {
                DeserializeVer1(reader, version);
                return;
            }
            // The version 2 layout matches Serialize: relative pair, absolute pair, then the
            // config enum.
            RelativeHeight = reader.ReadObject<WallHeightInfo>();
            AbsHeight = reader.ReadObject<WallHeightInfo>();
            SlopeStartConfig = reader.ReadEnum<SlopeStartHeightConfig>();
        }
        #endregion

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(RelativeHeight);
            writer.Write(AbsHeight);
            writer.Write(SlopeStartConfig);
        }
    }
}
