/*
 * Holds the auto-balance switch and the boundaries it should ignore, and stores them as a boolean
 * followed by a Boundary list.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Library.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.Data.Parameters
{
    using Boundary = DALSARIO.EW3D.Data.Entities.Boundary;
    public class AutoBalance : IMESSerializable
    {
        public AutoBalance()
        {
            DoAutoBalance = false;
            // Starts as an empty sequence rather than null, so Serialize can call ToList on a
            // freshly constructed instance.
            IgnoredBoundaries = Enumerable.Empty<Boundary>();
        }

        public bool DoAutoBalance { get; set; }
        public IEnumerable<Boundary> IgnoredBoundaries { get; set; }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(DoAutoBalance);
            // The sequence is materialized as a list so that Deserialize can read it back with
            // ReadList.
            writer.Write(IgnoredBoundaries.ToList());
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            DoAutoBalance = reader.ReadBoolean();
            IgnoredBoundaries = reader.ReadList<Boundary>();
        }
    }
}
