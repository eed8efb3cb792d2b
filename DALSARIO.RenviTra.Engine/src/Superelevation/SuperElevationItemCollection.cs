/*
 * Stores superelevation item lists by entry kind for one side of a road, and pairs a left side
 * with a right side. Serialization writes counts, keys and items in a fixed order, and
 * deserialization reads them back in the same order, left side before right.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALSARIO.RenviTra.Engine.Standards;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.RenviTra.Engine.Superelevation;

public class SuperEOutput : IMESSerialize
{
    private readonly Dictionary<SuperEEntries, IList<SuperElevationItem>> _superEEntries;

    /// <summary>
    /// A missing key returns a fresh empty list that is not stored, so items added to it are lost;
    /// assign through the setter to keep them.
    /// </summary>
    public IList<SuperElevationItem> this[SuperEEntries key]
    {
        get
        {
            IList<SuperElevationItem> output;
            if (_superEEntries.TryGetValue(key, out output))
            {
                return output;
            }
            return new List<SuperElevationItem>();
        }
        // Replaces any existing list for the key and keeps a reference to the given list.
        set { _superEEntries[key] = value; }
    }

    public SuperEOutput()
    {
        _superEEntries = new Dictionary<SuperEEntries, IList<SuperElevationItem>>();
    }

    /// <summary>
    /// Serializes the specified writer.
    /// </summary>
    /// <param name="writer">The writer.</param>
    public void Serialize(BinaryWriter writer)
    {
        // The layout is the entry count, then for each entry its key as an int, its item count and
        // each item's own fields.
        writer.Write(_superEEntries.Count);
        foreach (KeyValuePair<SuperEEntries, IList<SuperElevationItem>> keyValuePair in _superEEntries)
        {
            writer.Write(((int)keyValuePair.Key));
            writer.Write(keyValuePair.Value.Count);
            foreach (SuperElevationItem superElevationItem in keyValuePair.Value)
            {
                superElevationItem.Serialize(writer);
            }
        }
    }

    /// <summary>
    /// Deserializes the specified reader.
    /// </summary>
    /// <param name="reader">The reader.</param>
    public void Deserialize(BinaryReader reader)
    {
        // Clearing first means entries held before the call do not survive; only keys present in
        // the stream remain.
        _superEEntries.Clear();
        var count = reader.ReadInt32();
        for (var i = 0; i < count; i++)
        {
            var key = ((SuperEEntries)reader.ReadInt32());
            List<SuperElevationItem> items = new List<SuperElevationItem>();
            var count1 = reader.ReadInt32();
            for (var j = 0; j < count1; j++)
            {
                var item = new SuperElevationItem();
                item.Deserialize(reader);
                items.Add(item);
            }
            _superEEntries[key] = items;
        }
    }
}

public class SuperEOutputs : IMESSerialize
{
    /// <summary>
    /// Gets or sets the left side.
    /// </summary>
    /// <value>
    /// The left side.
    /// </value>
    public SuperEOutput LeftSide { get; set; }

    public SuperEOutput RightSide { get; set; }

    public SuperEOutputs()
    {
        LeftSide = new SuperEOutput();
        RightSide = new SuperEOutput();
    }

    public SuperEOutput GetOutput(bool leftside)
    {
        return leftside ? LeftSide : RightSide;
    }

    public SuperEOutput GetOutput(RoadOffsetDirection direction)
    {
        // Every direction other than Left maps to RightSide.
        return GetOutput(direction == RoadOffsetDirection.Left);
    }

    /// <summary>
    /// Serializes the specified writer.
    /// </summary>
    /// <param name="writer">The writer.</param>
    public void Serialize(BinaryWriter writer)
    {
        // The left side is written before the right, and Deserialize relies on this order.
        LeftSide.Serialize(writer);
        RightSide.Serialize(writer);
    }

    /// <summary>
    /// Deserializes the specified reader.
    /// </summary>
    /// <param name="reader">The reader.</param>
    public void Deserialize(BinaryReader reader)
    {
        LeftSide.Deserialize(reader);
        RightSide.Deserialize(reader);
    }
}
