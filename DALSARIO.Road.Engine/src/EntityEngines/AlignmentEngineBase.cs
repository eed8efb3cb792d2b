/*
 * Wraps an alignment's data in line and curve engines and keeps their chainages and a
 * chainage-to-geometry lookup current. The constructor builds engines through a shared
 * EngineMapping, mirrors the data's line and curve collections, then runs RefreshGeometry once.
 * RefreshGeometry marks the first line, walks lines and curves in order so each takes its start
 * from the element before it, and rebuilds the lookup. When IsUpdating turns false after
 * construction, a queued update repeats the refresh and raises AlignmentChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Library.Mvvm.Delegating;

namespace DALSARIO.Road.Engine.EntityEngines
{
	public abstract class AlignmentEngineBase<P, L, C, LE, CE>
		: QueueUpdateObservableObject, IUpdating
		where P : Point
		where L : Line<P, L, C>
		where C : Curve<P, L, C>
		where LE : LineEngineBase<P, L, C, LE, CE>
		where CE : CurveEngineBase<P, L, C, LE, CE>
	{
		private readonly EngineMapping<L, C, LE, CE> _engineMapping;
		private readonly IReadOnlyObservableCollectionMapping<LE> _lineCollectionMapping;
		private readonly IReadOnlyObservableCollectionMapping<CE> _curveCollectionMapping;
		/// <summary>
		/// True only while the constructor runs, so the property-change notices raised there do not
		/// queue an update.
		/// </summary>
		private readonly bool _isInitializing;

		public abstract bool IsUpdating { get; }
		public Alignment<P, L, C> Data { get; }

		public ReadOnlyObservableCollection<P> Points => Data?.Points; 
		public ReadOnlyObservableCollection<LE> Lines => _lineCollectionMapping?.Collection;
		public ReadOnlyObservableCollection<CE> Curves => _curveCollectionMapping?.Collection;

		protected AlignmentEngineBase(
			Alignment<P, L, C> source,
			IMasterParameter masterParameter,
			Func<L, EngineMapping<L, C, LE, CE>, LE> lineConstructor,
			Func<C, EngineMapping<L, C, LE, CE>, CE> curveConstructor)
			: base(masterParameter)
		{
			_isInitializing = true;
			_engineMapping = new EngineMapping<L, C, LE, CE>(lineConstructor, curveConstructor);
			_lineCollectionMapping = ObservableCollectionMapping.Create(source.Lines, _engineMapping.Get);
			_curveCollectionMapping = ObservableCollectionMapping.Create(source.Curves, _engineMapping.Get);
			Data = source;

			RaisePropertyChanged(nameof(Data));
			RaisePropertyChanged(nameof(Points));
			RaisePropertyChanged(nameof(Lines));
			RaisePropertyChanged(nameof(Curves));

			RefreshGeometry();
			_isInitializing = false;
		}

		protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			base.OnMyPropertyChanged(sender, args);
			if (_isInitializing) return;

			// An update is queued only when IsUpdating changes and now reads false, so the refresh
			// follows the end of an update, not its start.
			if (args.PropertyName == nameof(IsUpdating) && !IsUpdating)
			{
				QueuedAction(AlignmentChangedUpdate);
			}
		}

		private void AlignmentChangedUpdate()
		{
			RefreshGeometry();
			AlignmentChanged?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler AlignmentChanged;

		protected virtual void RaiseLengthEvent() { }
		/// <summary>
		/// Lines and curves are visited alternately because each line starts at the end of the
		/// curve before it and each curve starts at the end of its incoming line.
		/// </summary>
		private void ComputeLineLength()
		{
			for (int i = 0; i < Lines.Count; i++)
			{
				Lines[i].SetLengthBeforeAfter();

				if (i < Curves.Count)
				{
					int curveIndex = !Data.IsClosed || !Data.ClosingCurveAtFront ? i : i + 1;
					Curves[curveIndex % Curves.Count].SetLengthBeforeAfter();
				}

			}
			RaiseLengthEvent();
		}

		private void UpdateLineProperties()
		{
			if (Lines != null && Lines.Any())
			{
				Lines[0].IsFirstLine = true;
				for (int j = 1; j < Lines.Count; j++) Lines[j].IsFirstLine = false;
			}

			ComputeLineLength();
		}

		public bool ContainsChainage(double chainage)
		{
			double minChainage = double.PositiveInfinity;
			double maxChainage = double.NegativeInfinity;

			// With no lines and no curves the range stays from positive to negative infinity, so
			// every chainage returns false.
			if (Lines.Any())
			{
				minChainage = Lines.First().LengthBefore;
				maxChainage = Lines.Last().LengthAfter;
			}
			if (Curves.Any())
			{
				minChainage = Math.Min(minChainage, Curves.First().LengthBefore);
				maxChainage = Math.Max(maxChainage, Curves.Last().LengthAfter);
			}

			return chainage >= minChainage && chainage <= maxChainage;
		}

		public void RefreshGeometry()
		{
			UpdateLineProperties();
			UpdateGeometryLookup();
		}

		private void UpdateGeometryLookup(object sender = null, EventArgs args = null)
		{
			// Lines and their outgoing curves are flattened in chainage order and keyed by
			// LengthAfter, so the lookup splits the alignment at element ends.
			var list = Lines.SelectMany<LE, IGeometrySource>(l => l.CurveOut == null
				? new[] { (IGeometrySource)l }
				: new IGeometrySource[] { l, l.CurveOut }
			);
			_geometryLookup = new ChainageEntityLookup<IGeometrySource>(list, e => e.LengthAfter);
		}

		protected virtual double MapChainage(double chainage) { return chainage; }

		private ChainageEntityLookup<IGeometrySource> _geometryLookup;
		public IGeometrySource GeometryAt(double chainage)
		{

			var c = MapChainage(chainage);
			// Any lookup failure triggers one rebuild and retry. A second failure propagates to
			// the caller.
			try
			{
				return _geometryLookup[c];
			}
			catch
			{
				UpdateGeometryLookup();
				return _geometryLookup[c];
			}
		}
		public PointD PointAt(double chainage)
		{
			var c = MapChainage(chainage);
			return GeometryAt(chainage).PointAt(c);
		}
	}

}
