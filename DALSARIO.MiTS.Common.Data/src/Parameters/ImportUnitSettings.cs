/*
 * Holds import settings: the units for plan (XY) and height (Z) coordinates and an area range used
 * for checking. They are saved in a two-version format in which version 2 adds the area bounds.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Utilities.Measurements;

namespace DALSARIO.MiTS.Common.Data.Parameters;

public class ImportUnitSettings : ObservableObject, IMESSerializable
{
    /// <summary>
    /// Defaults are meters on both axes and an area range from 1 to 100000000.
    /// </summary>
    public ImportUnitSettings()
    {
        XYPlan = Unit.Meter;
        Z = Unit.Meter;
        MinAreaChecking = 1;
        MaxAreaChecking = 100000000;
    }

    public Unit XYPlan
    {
        get => Get<Unit>();
        set => Set(value);
    }
    public Unit Z
    {
        get => Get<Unit>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets the maximum area to be checked.
    /// </summary>
    public double MaxAreaChecking
    {
        get => Get<double>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets the minimum area allowed.
    /// </summary>
    public double MinAreaChecking
    {
        get => Get<double>();
        set => Set(value);
    }

    public uint Version => 2;

    public void Serialize(IMESSerializer writer)
    {
        writer.Write(XYPlan);
        writer.Write(Z);
        // Max is written before Min, and Deserialize reads them in the same order.
        writer.Write(MaxAreaChecking);
        writer.Write(MinAreaChecking);
    }

    public void Deserialize(IMESDeserializer reader, uint version)
    {
        XYPlan = reader.ReadEnum<Unit>();
        Z = reader.ReadEnum<Unit>();

        // Version 1 data ends after the units, so both area bounds keep their current values,
        // which are the constructor defaults on a fresh instance.
        if (version == 1)
            return;

        MaxAreaChecking = reader.ReadDouble();
        MinAreaChecking = reader.ReadDouble();
    }
}
