/*
 * Base for a curve engine that exposes its data curve, the engines of the lines into and out of
 * it, and its chainage range. Neighbouring line engines are looked up lazily through the shared
 * EngineMapping, so they read null until created. The mapping's InitializationCompleted notice
 * then raises the matching property change. SetLengthBeforeAfter must run after the incoming line
 * has its lengths set.
 */
using System.ComponentModel;
using System.Diagnostics;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Road.Data.Entities;

namespace DALSARIO.Road.Engine.EntityEngines
{
	[DebuggerDisplay("{Mark,nq} - Length={Length}")]
	public abstract class CurveEngineBase<P, L, C, LE, CE>
		: CachingObservableObject, IGeometrySource, ICurveEngine<P, LE, CE>
		where P : Point
		where L : Line<P, L, C>
		where C : Curve<P, L, C>
		where LE : LineEngineBase<P, L, C, LE, CE>
		where CE : CurveEngineBase<P, L, C, LE, CE>
	{
		private readonly EngineMapping<L, C, LE, CE> _engineMapping;

		public abstract double Length { get; }
		public abstract double TangentLengthIn { get; }
		public abstract double TangentLengthOut { get; }

		public abstract PointD PointAt(double chainage);

		protected CurveEngineBase(C data, EngineMapping<L, C, LE, CE> mapping)
		{
			_engineMapping = mapping;
			Data = data;

			RaisePropertyChanged(nameof(Data));
			mapping.InitializationCompleted += OnInitializationCompleted;
		}

		/// <summary>
		/// The argument is the data item whose engine was just built, so it is compared with this
		/// curve's data neighbours.
		/// </summary>
		private void OnInitializationCompleted(object obj)
		{
			if (obj == Data.LineIn) RaisePropertyChanged(nameof(LineIn));
			else if (obj == Data.LineOut) RaisePropertyChanged(nameof(LineOut));
		}

		public C Data { get; private set; }

		public string Mark => CurvePoint.Mark;

		[ObservableObject.Delegator(nameof(Data), nameof(Data.CurvePoint))]
		public P CurvePoint => Data?.CurvePoint;

		[ObservableObject.Delegator(nameof(Data), nameof(Data.LineIn))]
		public LE LineIn => Data == null ? null : _engineMapping.TryGet(Data.LineIn);

		[ObservableObject.Delegator(nameof(Data), nameof(Data.LineOut))]
		public LE LineOut => Data == null ? null : _engineMapping.TryGet(Data.LineOut);

		/// <summary>
		/// The curve starts where its incoming line's straight part ends, or at 0 when there is no
		/// incoming line. For example, LineIn.LengthAfter 120 and Length 30 give a range of 120 to
		/// 150.
		/// </summary>
		public void SetLengthBeforeAfter()
		{
			LengthBefore = LineIn?.LengthAfter ?? 0;
			LengthAfter = LengthBefore + Length;
		}

		public double LengthBefore { get; private set; }

		protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			base.OnMyPropertyChanged(sender, args);
		}

		public double LengthAfter { get; private set; }

		public bool ContainsChainge(double chainage)
		{
			return chainage >= LengthBefore && chainage <= LengthAfter;
		}
	}
}
