/*
 * Superelevation data queried by road side and by carriageway or shoulder entry, returning items
 * that pair a chainage with a superelevation value and type; trimming is on by default.
 */
using DALSARIO.RenviTra.Engine.Superelevation;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public enum RoadOffsetDir
    {
        Left,
        Right
    }

    public enum SuperElevationEntry
    {
        CarriageWay,
        Shoulder
    }

    public interface ISuperElevation
    {
        IList<ISuperElevationItem> GetData(RoadOffsetDir dir, SuperElevationEntry type, bool trim = true);
    }

    public interface ISuperElevationItem
    {
        double SuperE { get; }

        double Chainage { get; }

        SuperEType Type { get; }
    }
}
