/*
 * Keeps the list of drain category names, seeded with RC and PVC when constructed. The collection
 * is get-only, so Deserialize fills the existing instance through ReadListIntoCollection, and
 * anything holding that collection keeps the same object.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;
using System.Collections.ObjectModel;

namespace DALSARIO.DraNet.Data.Parameters;

public class DrainCategoryTypes : ObservableObject, IMESSerializable
{
    public ObservableCollection<DrainCategoryType> Categories { get; } = new ObservableCollection<DrainCategoryType>();

    public DrainCategoryTypes()
    {
        Categories.Add(new DrainCategoryType() { Name = "RC" });
        Categories.Add(new DrainCategoryType() { Name = "PVC" });
    }

    #region IMESSerializable Members

    uint IMESSerializable.Version
    {
        get { return 1; }
    }

    void IMESSerializable.Serialize(IMESSerializer writer)
    {
        writer.Write(Categories);
    }

    void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
    {
        reader.ReadListIntoCollection(Categories);
    }

    #endregion IMESSerializable Members
}
