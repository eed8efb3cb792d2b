/*
 * Supplies ground levels at plan points, one at a time or as a list, using a height preference.
 * IsAvailable reports whether levels can be given, and LevelChanged signals updates.
 */
using System;
using System.Collections.Generic;
using DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;
using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Data
{
    public interface IGroundLevelProvider
    {
        bool IsAvailable { get; }

        double LevelAt(PointD point, HeightPreference preference);
        List<double> LevelAt(List<PointD> pts, HeightPreference preference);

        event EventHandler LevelChanged;
    }
}
