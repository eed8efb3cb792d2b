/*
 * Records which MSMA edition the design follows, defaulting to the second edition, and stores it
 * as a single enum under version 1.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine;
using System;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.DraNet.Data.Parameters;

public class DesignManual : ObservableObject, IMESSerializable
{
    public DesignManual()
    {
        Version = MSMA._2nd_Edition;
    }

    public MSMA Version { get { return Get<MSMA>(); } set { Set(value); } }

    #region IMESSerializable Members

    uint IMESSerializable.Version
    {
        get { return 1; }
    }

    void IMESSerializable.Serialize(IMESSerializer writer)
    {
        writer.Write(Version);
    }

    void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
    {
        // Reads the one enum that Serialize writes; the version is not checked because the format
        // has only that field.
        Version = reader.ReadEnum<MSMA>();
    }

    #endregion IMESSerializable Members
}
