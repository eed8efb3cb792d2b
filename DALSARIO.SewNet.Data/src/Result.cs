/*
 * Calculation results of a project, one NetworkResult per network, saved and loaded as a single
 * list with no version-specific handling.
 */
using DALSARIO.Library.Serialization;
using System.Collections.Generic;

namespace DALSARIO.SewNet.Data;

public class Result : IMESSerializable
{
    public IList<NetworkResult> Networks { get; } = new List<NetworkResult>();
    uint IMESSerializable.Version { get; } = 1;

    void IMESSerializable.Serialize(IMESSerializer writer) => writer.Write(Networks);

    void IMESSerializable.Deserialize(IMESDeserializer reader, uint version) => reader.ReadListIntoCollection(Networks);
}
