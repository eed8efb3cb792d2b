/*
 * Stores per-pipe sync switches for sewerage pipes and drain pipes, each in its own map keyed by a
 * long value, with one SyncItem of two flags per pipe. Serialization writes the sewerage map
 * before the drain map. Deserialization reads them back in the same order and replaces both
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using Autodesk.Civil.DatabaseServices;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Civil3DIntegrator.Data
{
    /// <summary>
    /// This controls what needs to be synced
    /// It is in a dictionary key = Pipe handle
    /// </summary>
    [Obsolete("Don't implement this first")]
    public class IndividualPipeSync : IMESSerializable
    {
        public IDictionary<long, SyncItem> SeweragePipes { get; private set; }
        public IDictionary<long, SyncItem> DrainPipes { get; private set; }

        public uint Version => 1;

        public IndividualPipeSync()
        {
            SeweragePipes = new Dictionary<long, SyncItem>();
            DrainPipes = new Dictionary<long, SyncItem>();
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(SeweragePipes);
            writer.Write(DrainPipes);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            SeweragePipes = reader.ReadDictionary<long, SyncItem>();
            DrainPipes = reader.ReadDictionary<long, SyncItem>();
        }
    }

    /// <summary>
    /// True - sync
    /// False - not sync
    /// </summary>
    public class SyncItem : IMESSerializable
    {
        public bool Position { get; set; }
        public bool PipeSize { get; set; }

        /// <summary>
        /// The parameterless form turns both flags on, so a newly added entry syncs both position
        /// and size until it is changed.
        /// </summary>
        public SyncItem() : this(true, true)
        {
        }

        public SyncItem(bool position, bool pipeSize)
        {
            Position = position;
            PipeSize = pipeSize;
        }

        public uint Version => 1;

        /// <summary>
        /// Position is written before PipeSize, and Deserialize reads them in that same order
        /// because the stream carries no field names.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Position);
            writer.Write(PipeSize);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Position = reader.ReadBoolean();
            PipeSize = reader.ReadBoolean();
        }
    }
}
