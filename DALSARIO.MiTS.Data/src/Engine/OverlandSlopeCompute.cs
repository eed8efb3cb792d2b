/*
 * Supplies slopes for 2D lines from a ground-level provider. It re-raises the provider's level
 * changes as DataChanged, but only while the provider reports levels as available.
 */
using DALSARIO.DraNet.Data;
using DALSARIO.EW3D.Engine.Inquiry;
using DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;
using DALSARIO.Geometry;
using System;

namespace DALSARIO.MiTS.Data.Engine
{
    public class OverlandSlopeCompute : ISlopeProvider
    {
        private readonly IGroundLevelProvider _groundLevels;

        public OverlandSlopeCompute(IGroundLevelProvider groundLevels)
        {
            _groundLevels = groundLevels;
            groundLevels.LevelChanged += OnChanged;
        }

        private void OnChanged(object sender, EventArgs e)
        {
            if (_groundLevels.IsAvailable) DataChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler DataChanged;

        public double GetSlope(LineD line)
        {
            // Returning 0 here avoids dividing by a zero length.
            if (line.Length == 0) return 0;
            double ey = _groundLevels.LevelAt(line.EndPoint, HeightPreference.Highest);
            double sy = _groundLevels.LevelAt(line.StartPoint, HeightPreference.Lowest);
            // The highest level at the end is compared with the lowest at the start, scaled as (ey
            // - sy) / (length / 1000) * 100. A rise of 1 over length 2000 gives 1 / 2 * 100 = 50.
            return (ey - sy) / (line.Length / 1000) * 100;
        }

        public bool IsAvailable => _groundLevels.IsAvailable;
    }
}
