/*
 * Names one drain category, serialized as a single string under version 1 and shown through
 * ToString. Name is a plain auto-property rather than a Get/Set one, so assigning it raises no
 * change notification.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.DraNet.Data.Parameters;

public class DrainCategoryType : ObservableObject, IMESSerializable
{
    public string Name { get; set; }

    public DrainCategoryType()
    {
        Name = string.Empty;
    }

    #region IMESSerializable Members

    uint IMESSerializable.Version
    {
        get { return 1; }
    }

    void IMESSerializable.Serialize(IMESSerializer writer)
    {
        writer.Write(Name);
    }

    void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
    {
        Name = reader.ReadString();
    }

    #endregion IMESSerializable Members

    public override string ToString()
    {
        return Name.ToString();
    }
}
