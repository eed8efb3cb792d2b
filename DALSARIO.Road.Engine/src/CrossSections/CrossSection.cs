/*
 * Wraps a stored cross-section record and places it on the road geometry. Chainage, LeftLength,
 * RightLength and Mark are read from Source. Line, CenterPoint and IsValid are computed on demand
 * from the marked string line of the RoadGeometries. The Delegator attributes list which members
 * each property is derived from. Only user-defined sections subscribe to the horizontal geometry
 * event, and Dispose removes that subscription again.
 */
using System;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Geometry;
using CrossSectionData = DALSARIO.Road.Data.Entities.CrossSections.CrossSection;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Engine.ChainageFormatters;
using DALSARIO.Road.Engine.Geometry;

namespace DALSARIO.Road.Engine.CrossSections
{
    public class CrossSection : ObservableObject
    {
        private readonly bool _isUserDefined;
        private readonly RoadGeometries _geometrySource;
        private readonly IChainageFormatter _formatter;

        public CrossSectionData Source { get; }

        public CrossSection(CrossSectionData source, RoadGeometries geometrySource, IChainageFormatter formatter, bool isUserDefined)
        {
            // The flag is fixed at construction, so the subscription made here and its removal in
            // Dispose stay paired.
            _isUserDefined = isUserDefined;
            _formatter = formatter;
            Source = source;
            _geometrySource = geometrySource;
            if (_isUserDefined)
            {
                _geometrySource.HorizontalGeometryChanged += OnGeometryChanged;
            }
        }

        public void Dispose()
        {
            if (_isUserDefined)
            {
                _geometrySource.HorizontalGeometryChanged -= OnGeometryChanged;
            }
        }

        /// <summary>
        /// Runs only for user-defined sections, because the handler is attached only for them.
        /// </summary>
        private void OnGeometryChanged(Object sender, EventArgs e)
        {
            if (_isUserDefined)
            {
                // GeometryChangedMonitor always returns null. Raising its change serves as a
                // signal for listeners to re-read geometry-dependent values.
                RaisePropertyChanged(nameof(GeometryChangedMonitor));    
            }
            
        }

        public object GeometryChangedMonitor => null;

        public CrossSection(CrossSectionData source, RoadGeometries geometrySource, bool isUserdefined) : this(source, geometrySource, null, isUserdefined) { }
        
        public CrossSection(double chainage, double left, double right, RoadGeometries geometrySource, IChainageFormatter formatter, bool isUserdefined) 
            : this(new CrossSectionData(chainage, left, right),geometrySource, formatter, isUserdefined) { }

        /// <summary>
        /// The mark is stored on the new data record, and Mark returns it whenever it is not null
        /// or empty. No formatter is passed to the chained constructor.
        /// </summary>
        public CrossSection(double chainage, double left, double right, RoadGeometries geometrySource, string mark, bool isUserdefined)
            : this(new CrossSectionData(chainage, left, right) { Mark = mark }, geometrySource, isUserdefined) { }

        /// <summary>
        /// Subscriptions go straight to the geometry source's GeometryChanged, so the source holds
        /// the handlers, not this object.
        /// </summary>
        public event EventHandler GeometryChanged
        {
            add => _geometrySource.GeometryChanged += value;
            remove => _geometrySource.GeometryChanged -= value;
        }

        [Delegator(nameof(Source), nameof(Source.Mark))]
        public string Mark
        {
            // A non-empty stored mark wins. Otherwise the chainage is formatted: with one fixed
            // decimal, chainage 250 shows as "CH 250.0".
            get { return (!string.IsNullOrEmpty(Source?.Mark)) ? Source.Mark : _formatter.Format(Chainage); }
        }

        [Delegator(nameof(Source), nameof(Source.Chainage))]
        public double Chainage => Source.Chainage;

        [Delegator(nameof(Source), nameof(Source.LeftLength))]
        public double LeftLength => Source.LeftLength;

        [Delegator(nameof(Source), nameof(Source.RightLength))]
        public double RightLength => Source.RightLength;

        [Delegator(nameof(Chainage))]
        [Delegator(nameof(LeftLength))]
        [Delegator(nameof(RightLength))]
        public LineD Line
        {
            get
            {
                // The left length is passed negated as the offset and the right length positive.
                // The line therefore runs from the left end through the string line at Chainage to
                // the right end.
                var left = _geometrySource.GetPointOnMarkedStringLine(Chainage, -LeftLength).ToPointD();
                var right = _geometrySource.GetPointOnMarkedStringLine(Chainage, RightLength).ToPointD();
                return new LineD(left, right);
            }
        }

        [Delegator(nameof(Chainage))]
        public PointD CenterPoint => _geometrySource.GetPointOnMarkedStringLine(Chainage, 0).ToPointD();

        [Delegator(nameof(Chainage))]
        public bool IsValid
        {
            get
            {
                // A section is valid from chainage 0 up to the last string line point's chainage.
                // Any() runs before Last(), so an empty string line gives false instead of
                // throwing. Example: if the line ends at 1200, chainage 1250 is invalid.
                return Chainage >= 0 && _geometrySource.StringLine().Any() && Chainage <= _geometrySource.StringLine().Last().Chainage;
            }
        }
    }
}
