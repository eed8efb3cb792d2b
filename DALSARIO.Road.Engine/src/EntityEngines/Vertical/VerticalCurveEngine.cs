using System;
using System.ComponentModel;
using DALSARIO.Geometry;
using RoadVertCurveType = DALSARIO.RenviTra.Engine.RoadVertCurveType;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Road.Engine.EntityEngines.Horizontal;

namespace DALSARIO.Road.Engine.EntityEngines.Vertical
{
    /// <summary>
    /// Engine over one vertical curve: a symmetric parabola of length L centred on its vertical
    /// point, joining the grade in to the grade out. K (length per percent of grade change) and L
    /// are kept in step: changing one sets the other, and when the grades change K is kept
    /// (<see cref="VerticalAlignmentParams.UpdateVCL"/>) or else L is.
    /// </summary>
    public class VerticalCurveEngine
        : CurveEngineBase<VerticalPoint, VerticalLine, VerticalCurve, VerticalLineEngine, VerticalCurveEngine>
    {
        private bool _synchronizing;

        public VerticalCurveEngine(VerticalCurve data,
            EngineMapping<VerticalLine, VerticalCurve, VerticalLineEngine, VerticalCurveEngine> mapping,
            HorizontalAlignmentEngine horizontal, VerticalAlignmentParams parameters, DesignProvider designProvider)
            : base(data, mapping)
        {
            if (designProvider != null) data.DesignProvider = designProvider;
            Parameters = parameters;
            RaisePropertyChanged(nameof(Parameters));
        }

        private VerticalAlignmentParams Parameters { get; }

        /// <summary>Grade in, in percent.</summary>
        [Delegator(nameof(LineIn), nameof(VerticalLineEngine.Gradient))]
        public double InitialGrade => LineIn?.Gradient ?? 0;

        /// <summary>Grade out, in percent.</summary>
        [Delegator(nameof(LineOut), nameof(VerticalLineEngine.Gradient))]
        public double FinalGrade => LineOut?.Gradient ?? 0;

        /// <summary>Algebraic change of grade, in percent.</summary>
        [Delegator(nameof(InitialGrade))]
        [Delegator(nameof(FinalGrade))]
        public double GradeChange => FinalGrade - InitialGrade;

        [Delegator(nameof(Data), nameof(VerticalCurve.Length), nameof(CurveLength.K))]
        private double K => Data.Length.K;

        [Delegator(nameof(Data), nameof(VerticalCurve.Length), nameof(CurveLength.Length))]
        public override double Length => Data.Length.Length;

        [Delegator(nameof(Length))]
        public override double TangentLengthIn => Length / 2;

        [Delegator(nameof(Length))]
        public override double TangentLengthOut => Length / 2;

        /// <summary>
        /// The level on the parabola at the chainage: the grade in from the start of the curve plus
        /// A·x²/(200·L).
        /// </summary>
        public override PointD PointAt(double chainage)
        {
            var length = Length;
            var start = CurvePoint.X - length / 2;
            var startLevel = CurvePoint.Y - InitialGrade / 100 * (length / 2);
            var x = chainage - start;
            var parabola = length == 0 ? 0 : GradeChange * x * x / (200 * length);
            return new PointD(chainage, startLevel + InitialGrade / 100 * x + parabola);
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (_synchronizing || Data == null) return;
            if (args.PropertyName == nameof(GradeChange))
            {
                Data.CurveType = GradeChange < 0 ? RoadVertCurveType.Crest : GradeChange > 0 ? RoadVertCurveType.Sag : RoadVertCurveType.NA;
                if (Parameters?.UpdateVCL ?? true) LengthFromK();
                else KFromLength();
            }
            else if (args.PropertyName == nameof(K)) LengthFromK();
            else if (args.PropertyName == nameof(Length)) KFromLength();
        }

        private void LengthFromK() => Synchronize(() => Data.Length.Length = Math.Round(Data.Length.K * Math.Abs(GradeChange), 3));

        private void KFromLength()
        {
            if (GradeChange == 0) return;
            Synchronize(() => Data.Length.K = Math.Round(Data.Length.Length / Math.Abs(GradeChange), 3));
        }

        private void Synchronize(Action action)
        {
            if (double.IsNaN(GradeChange)) return;
            _synchronizing = true;
            try { action(); }
            finally { _synchronizing = false; }
        }
    }
}
