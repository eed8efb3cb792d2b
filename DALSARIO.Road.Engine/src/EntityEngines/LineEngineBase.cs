/*
 * Base for a line engine that exposes its data line, its end points, the engines of the curves
 * around it, and the chainage range of its straight part. Curve engines are looked up lazily
 * through the shared EngineMapping and read null until created, and InitializationCompleted then
 * raises the matching property change. SetLengthBeforeAfter must run after the curve before this
 * line has its lengths set.
 */
using System.Diagnostics;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Road.Data.Entities;

namespace DALSARIO.Road.Engine.EntityEngines
{
	[DebuggerDisplay("{Data.Mark,nq} - Length={StraightLineLength}")]
	public abstract class LineEngineBase<P, L, C, LE, CE> 
		: CachingObservableObject, IGeometrySource, ILineEngine<P, CE>
		where P : Point
		where L : Line<P, L, C>
		where C : Curve<P, L, C>
		where LE : LineEngineBase<P, L, C, LE, CE>
		where CE : CurveEngineBase<P, L, C, LE, CE>
	{
		private readonly EngineMapping<L, C, LE, CE> _engineMapping;

		public abstract double Length { get; }
		public abstract double BaseChainage { get; }
		public abstract PointD PointAt(double chainage);

		protected LineEngineBase(L data, EngineMapping<L, C, LE, CE> mapping)
		{
			// Starts true. The alignment engine's refresh sets it false on every line but the
			// first.
			IsFirstLine = true;
			_engineMapping = mapping;
			Data = data;

			RaisePropertyChanged(nameof(Data));
			mapping.InitializationCompleted += OnInitializationCompleted;
		}

		private void OnInitializationCompleted(object obj)
		{
			if (obj == Data.CurveIn)
			{
				RaisePropertyChanged(nameof(CurveIn));
				RaisePropertyChanged(nameof(CurveBefore));
			}
			else if (obj == Data.CurveOut) RaisePropertyChanged(nameof(CurveOut));
		}

		public L Data { get; private set; }

		[ObservableObject.Delegator(nameof(Data), nameof(Data.FromPoint))]
		public P FromPoint => Data?.FromPoint;
		[ObservableObject.Delegator(nameof(Data), nameof(Data.ToPoint))]
		public P ToPoint => Data?.ToPoint;

		[ObservableObject.Delegator(nameof(Data), nameof(Data.CurveIn))]
		public CE CurveIn => Data == null ? null : _engineMapping.TryGet(Data.CurveIn);
		public bool IsFirstLine
		{
			get => Get<bool>();
			set => Set(value);
		}
		[ObservableObject.Delegator(nameof(Data), nameof(Data.CurveIn))]
		[ObservableObject.Delegator(nameof(IsFirstLine))]
		public CE CurveBefore => Data == null || IsFirstLine ? null : _engineMapping.TryGet(Data.CurveIn);

		[ObservableObject.Delegator(nameof(Data), nameof(Data.CurveOut))]
		public CE CurveOut => Data == null ? null : _engineMapping.TryGet(Data.CurveOut);

		[ObservableObject.Delegator(nameof(FromPoint), nameof(FromPoint.Position))]
		[ObservableObject.Delegator(nameof(ToPoint), nameof(ToPoint.Position))]
		public LineD Line
		{
			get
			{
				if (FromPoint == null || ToPoint == null) return default(LineD);
				return new LineD(FromPoint.Position, ToPoint.Position);
			}
		}

		public void SetLengthBeforeAfter()
		{
			// For example, CurveBefore.LengthAfter 150 and StraightLineLength 65 give a range of
			// 150 to 215.
			LengthBefore = CurveBefore == null ? BaseChainage : CurveBefore.LengthAfter;
			LengthAfter = LengthBefore + StraightLineLength;
		}

		public double LengthBefore { get; private set; }

		public double LengthAfter { get; private set; }

		public bool ContainsChainge(double chainage)
		{
			return chainage >= LengthBefore && chainage <= LengthAfter;
		}

		[ObservableObject.Delegator(nameof(CurveIn), nameof(CurveIn.TangentLengthOut))]
		[ObservableObject.Delegator(nameof(CurveOut), nameof(CurveOut.TangentLengthIn))]
		[ObservableObject.Delegator(nameof(Length))]
		public double StraightLineLength
		{
			get
			{
				// The full length less the tangent lengths taken by the curves at each end, with
				// NaN tangents counted as 0. For example, Length 100 with tangents 15 and 20 gives
				// 65.
				double lenIn = 0, lenOut = 0;
				if (CurveIn != null && !double.IsNaN(CurveIn.TangentLengthOut)) lenIn = CurveIn.TangentLengthOut;
				if (CurveOut != null && !double.IsNaN(CurveOut.TangentLengthIn)) lenOut = CurveOut.TangentLengthIn;
				return Length - lenOut - lenIn;
			}
		}
	}
}
