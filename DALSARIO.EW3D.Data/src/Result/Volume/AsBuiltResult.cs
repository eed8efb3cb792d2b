/*
 * Wraps an as-built construction result so it can be stored and restored through IMESSerializable.
 * Serialize always writes the whole result in one LegacySerialization call. Deserialize branches
 * on the stored version: version 1 rebuilds the result from polyhedron lists, version 2 reads a
 * native result plus a polygon-keyed dictionary through the nested wrapper, and other versions,
 * including the current 3, read the result directly. PolyHedronResolver resolves the Total part of
 * the held result each time it is read.
 */
using DALSARIO.EW3D.EWEngine.PolyHedronCompute;
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.Data.Result.Volume
{
    /// <summary>
    /// A wrapper around the as built calculation result for serialization support
    /// </summary>
    public class AsBuiltResult : IDtmResult, IMESSerializable
    {
        /// <summary>
        /// Initialises an instance for serialization support
        /// </summary>
        private AsBuiltResult()
        {
        }

        /// <summary>
        /// Initialises a new instance from the results of the as built calculation
        /// </summary>
        /// <param name="asBuiltCalResult"></param>
        public AsBuiltResult(AsBuiltConstructionComputation.Result asBuiltCalResult)
        {
            AsBuiltCalResult = asBuiltCalResult;
        }

        /// <summary>
        /// Gets the overall polyhedron resolver
        /// </summary>
        public PolyHedronResolver PolyHedronResolver => AsBuiltCalResult.Total.Resolve();

        /// <summary>
        /// Set by the public constructor or by Deserialize; the private constructor leaves it null,
        /// so PolyHedronResolver must not be read until Deserialize has run.
        /// </summary>
        public AsBuiltConstructionComputation.Result AsBuiltCalResult { get; private set; }

        #region Serialisation

        /// <summary>
        /// Version 3 is what Serialize writes; cases 1 and 2 in Deserialize read older stored
        /// layouts.
        /// </summary>
        uint IMESSerializable.Version => 3;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            LegacySerialization.Write(writer, AsBuiltCalResult);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            switch (version)
            {
                case 1:
                    // Version 1 layout: a polyhedron list for the overall result, then a presence
                    // flag, then a count and that many polygon key and polyhedron list pairs.
                    var simplePh = new AsBuiltResultNative(LegacySerialization.ReadLst<PolyHedron>(reader));
                    Dictionary<PolygonD, AsBuiltResultNative> ptConnToResultDict = null;
                    // A false flag leaves the dictionary null, and that null is handed to the
                    // Result constructor.
                    if (reader.ReadBoolean())
                    {
                        ptConnToResultDict = new Dictionary<PolygonD, AsBuiltResultNative>();
                        var count = reader.ReadInt32();
                        for (var i = 0; i < count; i++)
                        {
                            var key = LegacySerialization.Read<PolygonD>(reader);
                            // Dictionary.Add throws on a repeated polygon key, so stored keys must
                            // be distinct.
                            ptConnToResultDict.Add(key, new AsBuiltResultNative(LegacySerialization.ReadLst<PolyHedron>(reader)));
                        }
                    }

                    AsBuiltCalResult = new AsBuiltConstructionComputation.Result(simplePh, ptConnToResultDict);

                    break;
                case 2:
                    var simplePh2 = LegacySerialization.Read<AsBuiltResultNative>(reader);
                    // Version 2 stored the dictionary through the wrapper below; Volumes is null
                    // when its presence flag was false.
                    var dict = reader.ReadObject<VolumePerBoundaryWrapper>().Volumes;
                    AsBuiltCalResult = new AsBuiltConstructionComputation.Result(simplePh2, dict);
                    break;
                default:
                    // Reads the same single object that Serialize writes.
                    AsBuiltCalResult = LegacySerialization.Read<AsBuiltConstructionComputation.Result>(reader);
                    break;
            }
        }

        /// <summary>
        /// Writes a dictionary as a presence flag, a count and key and value pairs; unlike version
        /// 1, each value is stored as a whole AsBuiltResultNative.
        /// </summary>
        class VolumePerBoundaryWrapper : IMESSerializable
        {
            public Dictionary<PolygonD, AsBuiltResultNative> Volumes { get; private set; }

            public VolumePerBoundaryWrapper() { }

            public VolumePerBoundaryWrapper(Dictionary<PolygonD, AsBuiltResultNative> volumes)
            {
                Volumes = volumes;
            }

            public uint Version => 1;

            public void Serialize(IMESSerializer writer)
            {
                // The flag keeps null apart from empty: null writes only false, while an empty
                // dictionary writes true and a count of 0.
                writer.Write(Volumes != null);
                if (Volumes != null)
                {
                    writer.Write(Volumes.Count);
                    foreach (var pair in Volumes)
                    {
                        LegacySerialization.Write(writer, pair.Key);
                        LegacySerialization.Write(writer, pair.Value);
                    }
                }
            }

            public void Deserialize(IMESDeserializer reader, uint version)
            {
                if (reader.ReadBoolean())
                {
                    Volumes = new Dictionary<PolygonD, AsBuiltResultNative>();
                    var count = reader.ReadInt32();
                    for (var i = 0; i < count; i++)
                    {
                        // Reads each key before its value, the same order Serialize writes them.
                        Volumes.Add(LegacySerialization.Read<PolygonD>(reader),
                            LegacySerialization.Read<AsBuiltResultNative>(reader));
                    }
                }
                else
                {
                    Volumes = null;
                }
            }
        }

        #endregion
    }
}
