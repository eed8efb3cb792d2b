/*
 * Keeps a T junction's derived geometry in step with its major and minor road strings and reports
 * where the junction reaches on each road. The constructor builds the geometry cache, an alignment
 * helper and four change monitors, then runs one horizontal update. The monitors only drive
 * updates after AttachHandler, and DetachHandler removes them. Horizontal changes re-align the
 * minor road first and then invalidate the geometry; vertical changes only invalidate. A radius
 * change invalidates just its own side, and each of these paths raises GeometryChanged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Road.Data.Entities.Junctions;
using DALSARIO.Road.Engine.Geometry;
using DALSARIO.Road.Engine.Ranges;

namespace DALSARIO.Road.Engine.EntityEngines.Junctions
{
    public class JunctionTEngine : ObservableObject
    {
        private readonly ProjectEngine _roadStringsContainer;
        private readonly AlignmentHelper _alignment;

        private readonly HorzGeometryMonitor _minorHorzMonitor;
        private readonly HorzGeometryMonitor _majorHorzMonitor;
        private readonly VertGeometryMonitor _minorVertMonitor;
        private readonly VertGeometryMonitor _majorVertMonitor;
        private readonly JunctionGeometry _geometry;

        public JunctionT Junction { get; }
        
        /// <summary>
        /// Resolved from the project container on every access, so it reflects the container's
        /// current engine for the road.
        /// </summary>
        public RoadStringEngine MajorRoad => _roadStringsContainer.GetEngine(Junction.MajorRoad);

        public RoadStringEngine MinorRoad => _roadStringsContainer.GetEngine(Junction.MinorRoad);

        private bool _updatingPosition;
        public JunctionTEngine(JunctionT junction, ProjectEngine rsContainer)
        {
            _updatingPosition = false;
            _roadStringsContainer = rsContainer;
            Junction = junction;
            RaisePropertyChanged(nameof(Junction));
            // Junction must be set before this line, because MajorRoad and MinorRoad resolve
            // through it.
            _geometry = new JunctionGeometry(Junction, MajorRoad, MinorRoad);
            _alignment = new AlignmentHelper(MinorRoad, MajorRoad, Junction);
            _minorHorzMonitor = new HorzGeometryMonitor(MinorRoad.Geometries, Junction.MinorRoad.HorizontalAlignment);
            _majorHorzMonitor = new HorzGeometryMonitor(MajorRoad.Geometries, Junction.MajorRoad.HorizontalAlignment);

            _minorVertMonitor = new VertGeometryMonitor(MinorRoad.Geometries, Junction.MinorRoad.VerticalAlignment);
            _majorVertMonitor = new VertGeometryMonitor(MajorRoad.Geometries, Junction.MajorRoad.VerticalAlignment);
            // Runs the first alignment and invalidation by hand; the arguments are not read.
            OnGeometryChanged(null, null);
        }

        /// <summary>
        /// Each call adds another subscription, so calling it twice makes every notification run
        /// twice; pair each call with DetachHandler.
        /// </summary>
        public void AttachHandler()
        {
            _minorHorzMonitor.Notify += OnGeometryChanged;
            _majorHorzMonitor.Notify += OnGeometryChanged;
            _minorVertMonitor.Notify += OnVerticalGeometryChanged;
            _majorVertMonitor.Notify += OnVerticalGeometryChanged;
        }

        public void DetachHandler()
        {
            _minorHorzMonitor.Notify -= OnGeometryChanged;
            _majorHorzMonitor.Notify -= OnGeometryChanged;
            _minorVertMonitor.Notify -= OnVerticalGeometryChanged;
            _majorVertMonitor.Notify -= OnVerticalGeometryChanged;
        }

        [Delegator(nameof(Junction), nameof(DALSARIO.Road.Data.Entities.Junctions.JunctionT.LeftRadius), nameof(DALSARIO.Road.Data.Entities.Junctions.JunctionT.LeftRadius.MainRadius))]
        public double LeftRadius => Junction.LeftRadius.MainRadius;

        [Delegator(nameof(Junction), nameof(DALSARIO.Road.Data.Entities.Junctions.JunctionT.RightRadius), nameof(DALSARIO.Road.Data.Entities.Junctions.JunctionT.RightRadius.MainRadius))]
        public double RightRadius => Junction.RightRadius.MainRadius;

        public double IntersectionChainage
        {
            get
            {
                // The minor road meets the major road at its first point when the junction is at
                // the minor road's start, otherwise at its last point.
                var intersectionPoint = Junction.AtStartOfMinor
                    ? MinorRoad.HorizontalAlignment.Points.FirstOrDefault()
                    : MinorRoad.HorizontalAlignment.Points.LastOrDefault();
                return MajorRoad.Geometries.GetDistance(intersectionPoint.Position);
            }
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(LeftRadius))
            {
                // The null check covers notifications that arrive before the constructor has
                // assigned _geometry.
                _geometry?.InvalidateLeftGeometry();
                RaiseGeometryChanged();
            }
            else if (args.PropertyName == nameof(RightRadius))
            {
                _geometry?.InvalidateRightGeometry();
                RaiseGeometryChanged();
            }
        }
        public event EventHandler GeometryChanged;

        private void OnGeometryChanged(object sender, EventArgs e)
        {
            if (_updatingPosition) return;
            ProcessHorzUpdate();
        }

        private void OnVerticalGeometryChanged(object sender, EventArgs e)
        {
            ClearCaches();
        }

        private void ProcessHorzUpdate()
        {
            if (_updatingPosition) return;
            // The flag is set before re-aligning, so any OnGeometryChanged raised while
            // UpdateAlignment runs returns at once instead of recursing.
            _updatingPosition = true;
            _alignment.UpdateAlignment();
            // With no points on the minor alignment nothing is invalidated and no GeometryChanged
            // is raised.
            if (MinorRoad.HorizontalAlignment.Points.Any())
            {
                ClearCaches();
            }
            _updatingPosition = false;
        }

        private void ClearCaches()
        {
            _geometry.Invalidate();
            RaiseGeometryChanged();
        }

        private void RaiseGeometryChanged()
        {
            GeometryChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Running minimum or maximum of major-road chainages, seeded with the intersection
        /// chainage. On a closed road a value farther than Threshold from Reference counts as
        /// wrapped across the start point. Once an extremum has wrapped, it only combines later
        /// wrapped values.
        /// </summary>
        private class ChainageExtremum
        {
            private readonly WrappingParams _wrapping;
            private readonly Func<double, double, double> _updateFunc;

            public bool IsWrapped { get; private set; }
            public double Value { get; private set; }

            public ChainageExtremum(WrappingParams wrapping, Func<double, double, double> updateFunc)
            {
                _wrapping = wrapping;
                _updateFunc = updateFunc;
                // Starting at the reference means the result always includes the intersection
                // chainage unless a wrap replaces it.
                Value = wrapping.Reference;
                IsWrapped = false;
            }

            public bool IsWrapValue(double value)
            {
                // Open roads never wrap, so Update then reduces to plain Math.Min or Math.Max.
                if (!_wrapping.CanWrap) return false;
                return Math.Abs(value - _wrapping.Reference) > _wrapping.Threshold;
            }

            public void Update(double value, ChainageExtremum other, bool isOtherWrapping)
            {
                // Only one of the pair may wrap: this one switches only if the other has not
                // wrapped and is not about to wrap on its own value.
                if (!other.IsWrapped && !isOtherWrapping && IsWrapValue(value))
                {
                    // The first wrapped value replaces the unwrapped extreme; later wrapped values
                    // are combined with it.
                    if (IsWrapped) Value = _updateFunc(Value, value);
                    else Value = value;
                    IsWrapped = true;
                }
                else if (!IsWrapped && !IsWrapValue(value))
                {
                    Value = _updateFunc(Value, value);
                }
            }

            public struct WrappingParams
            {
                public bool CanWrap { get; }
                public double Threshold { get; }
                public double Reference { get; }
                public double Length { get; }

                public WrappingParams(double threshold, double reference, double length)
                {
                    Threshold = threshold;
                    Reference = reference;
                    Length = length;
                    CanWrap = true;
                }

                public WrappingParams(double reference)
                {
                    // Used for open roads: zero threshold and length, wrapping disabled.
                    Threshold = Length = 0; CanWrap = false;
                    Reference = reference;
                }
            }
        }
        
        public double ChainageOnMinor
        {
            get
            {
                var chainageA = GetChainageOnMinor(true); //left
                var chainageB = GetChainageOnMinor(false); //right
                // At the minor road's start the farther side governs, so the larger chainage wins.
                // For example, left 25 and right 30 give 30; at the end the smaller one wins.
                return Junction.AtStartOfMinor ? Math.Max(chainageA, chainageB) : Math.Min(chainageA, chainageB);
            }
        }

        public double GetChainageOnMinor(bool leftSide)
        {
            // At the start the junction reaches up the minor road, so the largest
            // MaxChainageOnMinor counts; at the end it reaches down, so the smallest
            // MinChainageOnMinor counts.
            Func<JunctionGeometries, double> selector =
                Junction.AtStartOfMinor ? ((l) => l.Max(g => g.MaxChainageOnMinor)) : ((l) => l.Min(g => g.MinChainageOnMinor));
            var geometries = leftSide ? GetLeftGeometries() : GetRightGeometries();
            // Without geometries the result is the junction end itself: 0 at the start, the minor
            // road's length at the end.
            return geometries.Any() ? selector.Invoke(geometries) : Junction.AtStartOfMinor ? 0 : MinorRoad.Length;
        }

        public DoubleRange MajorChainageRange
        {
            get
            {
                // On a closed major road, chainages more than half its length from the
                // intersection are taken as lying across the start point.
                var wrapping = (MajorRoad.HorizontalAlignment.IsClosed)
                    ? new ChainageExtremum.WrappingParams(MajorRoad.Length / 2, IntersectionChainage, MajorRoad.Length)
                    : new ChainageExtremum.WrappingParams(IntersectionChainage);
                var min = new ChainageExtremum(wrapping, Math.Min);
                var max = new ChainageExtremum(wrapping, Math.Max);

                foreach (var geometry in GetLeftGeometries().Concat(GetRightGeometries()))
                {
                    // Min is updated first and is told whether this To would wrap max, so both
                    // ends never wrap together. Example: closed length 1000, intersection 10,
                    // range 980 to 30. The value 30 is only 20 away, so max will not wrap; 980 is
                    // 970 away, so min wraps to 980. Max then takes Max(10, 30) = 30.
                    min.Update(geometry.MajorChainageRange.From, max, max.IsWrapValue(geometry.MajorChainageRange.To));
                    max.Update(geometry.MajorChainageRange.To, min, false);
                }

                // When the junction straddles the start of a closed road, From is larger than To,
                // as in 980 to 30.
                return new DoubleRange(min.Value, max.Value);
            }
        }

        public JunctionGeometries GetLeftGeometries()
        {
            return _geometry.GetLeftGeometries();
        }

        public JunctionGeometries GetRightGeometries()
        {
            return _geometry.GetRightGeometries();
        }
    }
}
