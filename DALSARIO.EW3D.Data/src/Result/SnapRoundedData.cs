/*
 * Holds snap-and-round results as observable properties whose values are kept by ObservableObject
 * through Get and Set, so assignments go through its change handling. Saving writes Platforms and
 * then Boundaries as legacy lists, and loading reads them back in that same order through the
 * property setters.
 */
using System.Collections.Generic;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using static DALSARIO.MiTS.Common.Data.Serialization.LegacySerialization;

namespace DALSARIO.EW3D.Data.Result
{
    using Platform = DALSARIO.EW3D.EWData.Platform;
    /// <summary>
    /// Results of snapping and rounding.
    /// </summary>
    public class SnapRoundedData : ObservableObject, IMESSerializable
    {
        public List<Platform> Platforms
        {
            get => this.Get<List<Platform>>();
            set => this.Set(value);
        }

        public EffPlatformContainer EffectivePlatform
        {
            get => this.Get<EffPlatformContainer>();
            set => this.Set(value);
        }

        public List<PolygonD> Boundaries
        {
            get => this.Get<List<PolygonD>>();
            set => this.Set(value);
        }
        
        /// <summary>
        /// Implemented explicitly, so Version, Serialize and Deserialize are reachable only through
        /// IMESSerializable.
        /// </summary>
        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Only Platforms and Boundaries are saved. EffectivePlatform is null after a load until it
        /// is rebuilt.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            LegacySerialization.WriteLst(writer, this.Platforms);
            LegacySerialization.WriteLst(writer, this.Boundaries);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // The read order must match the write order in Serialize. The version argument is not
            // checked, so every version is read the same way.
            this.Platforms = LegacySerialization.ReadLst<Platform>(reader);
            this.Boundaries = LegacySerialization.ReadLst<PolygonD>(reader);
        }
    }
}
